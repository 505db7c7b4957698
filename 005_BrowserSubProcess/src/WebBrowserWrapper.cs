using System.Collections.Generic;
using BrowserSubProcess.EventHandler;
using CefSharp;
using CefSharp.WinForms;

namespace BrowserSubProcess
{
    /// <summary>
    /// One tab: its browser with every handler attached, its id and the address last loaded.
    /// </summary>
    class WebBrowserWrapper
    {
        public enum BrowserType
        {
            web,
            quota
        }

        internal static IResourceRequestHandler resourceRequestHandler = new ResourceRequestHandler();

        public string id;
        public string lastUsedUrl;
        public BrowserType browserType;
        private readonly ChromiumWebBrowser browser;

        public WebBrowserWrapper(string url, BrowserType type, string id, ChromiumWebBrowser newinstance = null)
        {
            this.id = id;
            this.browserType = type;
            this.lastUsedUrl = url;
            browser = newinstance ?? new ChromiumWebBrowser(url);
            browser.RequestHandler = new RequestHandler();
            browser.DownloadHandler = new BrowserDownloadHandler();
            browser.KeyboardHandler = new KeyboardHandler();
            browser.LifeSpanHandler = new BrowserLifeSpanHandler();
            browser.MenuHandler = new ContextMenuHandler();
            browser.JsDialogHandler = new JsDialogHandler();
            browser.FocusHandler = new FocusHandler();
            browser.DisplayHandler = new DisplayHandler();
            browser.LoadHandler = new BrowserLoadHandler();
            setProxy(Global.currentProxy);
            if (Global.ranomizeUserAgent)
            {
                browser.ExecuteDevToolsMethodAsync("Network.setUserAgentOverride", new Dictionary<string, object>() { { "userAgent", Helper.getRandomUserAgent() } });
            }

            // Error pages are data URLs: they keep the tab's address and title.
            browser.AddressChanged += (sender, e) =>
            {
                if (!e.Address.StartsWith("data:"))
                {
                    lastUsedUrl = e.Address;
                    InterCommunication.getInstance().sendAddressUrlChanged(e.Address, this.id, 0);
                }
            };
            browser.TitleChanged += (sender, e) =>
            {
                if (!e.Title.StartsWith("data:"))
                {
                    InterCommunication.getInstance().sendTabTextChanged(e.Title, this.id, 0);
                }
            };
        }

        public ChromiumWebBrowser getBrowser()
        {
            return browser;
        }

        public void Load(string url)
        {
            lastUsedUrl = url;
            setProxy(Global.currentProxy);
            browser.Load(url);
        }

        /// <summary>
        /// The proxy of the browser's request context; null means a direct connection.
        /// </summary>
        public void setProxy(Proxy proxy)
        {
            Dictionary<string, object> value = new Dictionary<string, object>() { { "mode", proxy == null ? "direct" : "fixed_servers" } };
            if (proxy != null)
            {
                value.Add("server", proxy.dnsName);
            }
            string error;
            browser.RequestContext.SetPreference("proxy", value, out error);
        }
    }
}
