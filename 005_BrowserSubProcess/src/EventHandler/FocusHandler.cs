/*
 * Leaves focus handling to CEF: the notification methods do nothing, and OnSetFocus returns false,
 * so the browser may take focus.
 */
using CefSharp;
using System;

namespace BrowserSubProcess.EventHandler
{
    class FocusHandler : IFocusHandler
    {
        public void OnGotFocus(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
        }

        public bool OnSetFocus(IWebBrowser chromiumWebBrowser, IBrowser browser, CefFocusSource source)
        {
            return false;
        }

        public void OnTakeFocus(IWebBrowser chromiumWebBrowser, IBrowser browser, bool next)
        {
            
        }
    }
}
