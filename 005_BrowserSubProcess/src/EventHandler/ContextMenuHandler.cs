/*
 * Replaces CEF's default context menu with a short custom one for web tabs and carries out the
 * chosen commands. OnBeforeContextMenu builds the menu from the click parameters, and
 * OnContextMenuCommand matches the selected command id against the same constants.
 */
using System;
using System.Collections.Generic;
using CefSharp;
using CefSharp.WinForms;
using System.Windows.Forms;

namespace BrowserSubProcess.EventHandler
{
    class ContextMenuHandler : IContextMenuHandler
    {
        /// <summary>
        /// Custom command ids, placed in CEF's user command range, which begins at 26500.
        /// </summary>
        private const int ShowDevTools = 26501;
        private const int CloseDevTools = 26502;
        private const int SaveImageAs = 26503;
        private const int SaveAsPdf = 26504;
        private const int SaveLinkAs = 26505;
        private const int CopyLinkAddress = 26506;
        private const int OpenLinkInNewTab = 26507;
        private const int Copy = 26508;
        private const int Paste = 26509;
        private const int Print = 26510;

        public void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame,
            IContextMenuParams parameters, IMenuModel model)
        {
            // The default items are always removed. The browser type is read from the selected
            // browser, not from browserControl, and any type other than web gets an empty menu,
            // which CEF does not show.
            model.Clear();
            if (BrowserWrapperHandling.getSelectedBrowser().browserType == WebBrowserWrapper.BrowserType.web)
            {
                if(model.Count > 0)
                    model.AddSeparator();
                // Link entries appear only when the click was on a link; the separator sets them
                // apart from the general commands.
                if (parameters.LinkUrl != "")
                {
                    model.AddItem((CefMenuCommand)OpenLinkInNewTab, LanguageHelper.getText("newtab"));
                    model.AddItem((CefMenuCommand)CopyLinkAddress, LanguageHelper.getText("copylink"));
                    model.AddSeparator();
                }

                // Saving needs both image contents and a source URL, since the source URL is what
                // StartDownload receives later.
                if (parameters.HasImageContents && parameters.SourceUrl!="")
                {
                    model.AddItem((CefMenuCommand)SaveImageAs, LanguageHelper.getText("saveimage"));
                }



                model.AddItem((CefMenuCommand)Copy, LanguageHelper.getText("copy"));
                model.AddItem((CefMenuCommand)Paste, LanguageHelper.getText("paste"));

                model.AddItem((CefMenuCommand)Print, LanguageHelper.getText("print"));
            }
        }

        public void OnContextMenuDismissed(IWebBrowser browserControl, IBrowser browser, IFrame frame)
        {
            ((ChromiumWebBrowser)browserControl).ContextMenu = null;
        }

        public bool RunContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
        {
            // Returning false lets CEF display the menu built in OnBeforeContextMenu itself.
            return false;
        }
        
        /// <summary>
        /// Lists each menu entry's label and command id in menu order.
        /// </summary>
        private static IEnumerable<Tuple<string, CefMenuCommand>> GetMenuItems(IMenuModel model)
        {
            var menuItems = new List<Tuple<string, CefMenuCommand>>();

            for (var i = 0; i < model.Count; i++)
            {
                //Add each menu item to a list
                var name = model.GetLabelAt(i);
                var commandId = model.GetCommandIdAt(i);
                menuItems.Add(new Tuple<string, CefMenuCommand>(name, commandId));//Name and CefMenuCommand
            }

            return menuItems;
        }

        public bool OnContextMenuCommand(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
        {
            try
            {
                // Each command is checked separately; at most one can match, since all ids differ.
                if (commandId == (CefMenuCommand)SaveImageAs)
                {
                    // StartDownload hands the URL to CEF's download flow rather than saving the
                    // file here.
                    browser.GetHost().StartDownload(parameters.SourceUrl);
                }

                if (commandId == (CefMenuCommand)SaveLinkAs)
                {
                    browser.GetHost().StartDownload(parameters.LinkUrl);
                }

                if(commandId == (CefMenuCommand)OpenLinkInNewTab)
                {
                    InterCommunication.getInstance().createTabAndSendItToWPF(parameters.LinkUrl, WebBrowserWrapper.BrowserType.web, true, null);
                }

                if(commandId == (CefMenuCommand)CopyLinkAddress)
                {
                    // The clipboard needs the STA UI thread, not the CEF thread this runs on.
                    Program.mainForm.Invoke(new Action(() => Clipboard.SetText(parameters.LinkUrl)));
                }

                if (commandId == (CefMenuCommand)Copy)
                {
                    // Copy and paste act on the frame that has focus, which can differ from the
                    // frame that was clicked.
                    browser.FocusedFrame.Copy();
                }

                if (commandId == (CefMenuCommand)Paste)
                {
                    browser.FocusedFrame.Paste();
                }

                if (commandId == (CefMenuCommand)Print)
                {
                    browser.Print();
                }
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed, so the method still returns and the menu can
                // close.
                Program.Log.Error("error on context menu command:", e);
            }

            //Return false to allow the menu to hide properly
            return false;
        }
    }
}
