/*
 * Leaves CEF's display events to their default behavior, except fullscreen changes. Those are
 * applied to the main form and then reported through InterCommunication. The handlers that return
 * false let CEF handle their events itself.
 */
using System;
using System.Collections.Generic;
using CefSharp;
using CefSharp.WinForms;
using CefSharp.Structs;
using CefSharp.Enums;
using System.Windows.Forms;

namespace BrowserSubProcess.EventHandler
{
    class DisplayHandler : IDisplayHandler
    {

        public void OnAddressChanged(IWebBrowser chromiumWebBrowser, AddressChangedEventArgs addressChangedArgs)
        {

        }

        public bool OnAutoResize(IWebBrowser chromiumWebBrowser, IBrowser browser, Size newSize)
        {
            return false;
        }

        public bool OnConsoleMessage(IWebBrowser chromiumWebBrowser, ConsoleMessageEventArgs consoleMessageArgs)
        {
            return false;
        }

        public bool OnCursorChange(IWebBrowser chromiumWebBrowser, IBrowser browser, IntPtr cursor, CursorType type, CursorInfo customCursorInfo)
        {
            return false;
        }

        public void OnFaviconUrlChange(IWebBrowser chromiumWebBrowser, IBrowser browser, IList<string> urls)
        {

        }

        public void OnFullscreenModeChange(IWebBrowser browserControl, IBrowser browser, bool fullscreen)
        {
            // Invoke runs the change on the UI thread and waits for it, so the form has changed
            // before sendSetFullScreen is called.
            Program.mainForm.Invoke(new Action(() =>
            {
                Program.mainForm.setOrUnsetFullscreen(fullscreen, false);
            }));
            InterCommunication.getInstance().sendSetFullScreen(fullscreen);
        }

        public void OnLoadingProgressChange(IWebBrowser chromiumWebBrowser, IBrowser browser, double progress)
        {

        }

        public void OnStatusMessage(IWebBrowser chromiumWebBrowser, StatusMessageEventArgs statusMessageArgs)
        {

        }

        public void OnTitleChanged(IWebBrowser chromiumWebBrowser, TitleChangedEventArgs titleChangedArgs)
        {

        }

        public bool OnTooltipChanged(IWebBrowser chromiumWebBrowser, ref string text)
        {
            return false;
        }
    }
}
