using System.Collections.Generic;
using System.Linq;
using CefSharp;

namespace BrowserSubProcess
{
    /// <summary>
    /// The tabs by id, and the one shown in the form.
    /// </summary>
    static class BrowserWrapperHandling
    {
        private static readonly Dictionary<string, WebBrowserWrapper> wrappers = new Dictionary<string, WebBrowserWrapper>();
        private static WebBrowserWrapper selectedBrowser = null;

        /// <summary>
        /// A wrapper added again under the same id (the dummy on each initdata) replaces the old
        /// one, whose browser is disposed.
        /// </summary>
        public static void addBrowser(string id, WebBrowserWrapper wrapper, bool isDummy)
        {
            WebBrowserWrapper old;
            lock (wrappers)
            {
                wrappers.TryGetValue(id, out old);
                wrappers[id] = wrapper;
            }
            if (old != null && old != wrapper)
            {
                old.getBrowser().Dispose();
            }
        }

        public static bool browserContains(string id)
        {
            lock (wrappers)
            {
                return wrappers.ContainsKey(id);
            }
        }

        public static WebBrowserWrapper getBrowser(string id)
        {
            lock (wrappers)
            {
                WebBrowserWrapper wrapper;
                wrappers.TryGetValue(id, out wrapper);
                return wrapper;
            }
        }

        public static void removeBrowser(string id)
        {
            lock (wrappers)
            {
                if (selectedBrowser != null && selectedBrowser.id == id)
                {
                    selectedBrowser = null;
                }
                wrappers.Remove(id);
            }
        }

        public static WebBrowserWrapper getSelectedBrowser()
        {
            return selectedBrowser;
        }

        public static void setSelectedBrowser(WebBrowserWrapper wrapper)
        {
            selectedBrowser = wrapper;
        }

        private static WebBrowserWrapper find(IWebBrowser browser)
        {
            lock (wrappers)
            {
                return wrappers.Values.FirstOrDefault(x => x.getBrowser() == browser);
            }
        }

        /// <summary>
        /// The id of the tab holding the browser; "" for a browser that is no tab (a popup).
        /// </summary>
        public static string getId(IWebBrowser browser)
        {
            WebBrowserWrapper wrapper = find(browser);
            return wrapper != null ? wrapper.id : "";
        }

        public static string getLastUrl(IWebBrowser browser)
        {
            WebBrowserWrapper wrapper = find(browser);
            return wrapper != null ? wrapper.lastUsedUrl : browser.Address;
        }

        /// <summary>
        /// Drops the proxy from every browser; Global.currentProxy is applied again on each load.
        /// </summary>
        public static void removeProxies()
        {
            lock (wrappers)
            {
                foreach (WebBrowserWrapper wrapper in wrappers.Values)
                {
                    wrapper.setProxy(null);
                }
            }
        }

        public static void disposeWrappers()
        {
            lock (wrappers)
            {
                foreach (WebBrowserWrapper wrapper in wrappers.Values)
                {
                    wrapper.getBrowser().Dispose();
                }
            }
        }

        public static void clearBrowsers(bool all)
        {
            lock (wrappers)
            {
                foreach (string id in wrappers.Keys.ToList())
                {
                    if (all || id != "dummywrapper")
                    {
                        wrappers.Remove(id);
                    }
                }
            }
        }
    }
}
