/*
 * Leaves JavaScript alert, confirm, prompt and before-unload dialogs to CEF's default handling,
 * since both deciding methods return false and the notifications do nothing.
 */
using System;
using CefSharp;

namespace BrowserSubProcess.EventHandler
{
    class JsDialogHandler : IJsDialogHandler
    {
        /// <summary>
        /// A before-unload prompt also falls back to CEF's own dialog, and the callback is left
        /// untouched.
        /// </summary>
        public bool OnBeforeUnloadDialog(IWebBrowser chromiumWebBrowser, IBrowser browser, string messageText, bool isReload, IJsDialogCallback callback)
        {
            return false;
        }

        public void OnDialogClosed(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
            
        }

        public bool OnJSDialog(IWebBrowser browserControl, IBrowser browser, string originUrl, CefJsDialogType dialogType, string messageText, string defaultPromptText,
            IJsDialogCallback callback, ref bool suppressMessage)
        {
            return false;
        }

        public void OnResetDialogState(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {

        }
    }
}
