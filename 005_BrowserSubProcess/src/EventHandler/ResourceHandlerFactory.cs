/*
 * Points CEF at the single shared resource request handler, while reporting through HasHandlers
 * that it holds none of its own.
 */
using CefSharp;
using System;

namespace BrowserSubProcess.EventHandler
{
    class ResourceHandlerFactory : IResourceRequestHandlerFactory
    {
        public bool HasHandlers
        {
            get { return false; }
        }

        public IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload,
            string requestInitiator, ref bool disableDefaultHandling)
        {
            return WebBrowserWrapper.resourceRequestHandler;
        }
    }


}
