using System;
using System.Collections.Generic;
using BrowserSubProcess.Downloads;
using CefSharp;
using LanleTor.BaseObjects;

namespace BrowserSubProcess
{
    /// <summary>
    /// Settings set by the messages of BankingBrowser and read by the handlers.
    /// </summary>
    class Global : BaseGlobal
    {
        public enum yesnoErrorPageType
        {
            asktoadd
        }

        public static bool bankingmode = false;
        public static bool allowUnsecureCertificate = false;
        public static bool alwaysAskForDownloadLocation = false;
        public static bool blockPopUps = false;
        public static bool createTabInsteadOfPopups = false;
        public static bool createNewTabOnLinkOpen = false;
        public static bool useSearchEngineOn404 = false;
        public static bool useConnectionTimeout = false;
        public static bool enableFlash = false;
        public static bool isChipVersion = false;
        public static bool ranomizeUserAgent = false;

        public static int connectionTimeoutInSeconds = 30;

        public static string currentEnteredUrl = null;
        public static string defaultSearchEngineUrl = null;
        public static string defaultSearchEngineReplacer = "###";
        public static string defaultDownloadLocation = null;
        public static string defaultUrl = null;
        public static string startupPageUrl = null;

        public static Proxy currentProxy = null;
        public static SecureDownloads secureDownloads = new SecureDownloads();

        /// <summary>
        /// Pending yes/no prompts: the prompt's key address and the address it asks about.
        /// </summary>
        public static Dictionary<string, string> whitelistErrorHashes = new Dictionary<string, string>();

        /// <summary>
        /// Shows the error page in place of the failed address, as a data URL, which the banking
        /// mode lets through.
        /// </summary>
        public static void createErrorPage(IWebBrowser browser, string url, string title, string message)
        {
            browser.LoadHtml(GetErrorPage(title, message), true);
        }

        /// <summary>
        /// The error page with a yes and a no link. The links lead to key + "/" and key + "_/",
        /// which RequestHandler.OnBeforeBrowse reads back: the key is an address with a host of
        /// lower-case letters and digits that is on no whitelist.
        /// </summary>
        public static void createYesNoErrorPage(IWebBrowser browser, string url, string title, string text, string yesLabel, string noLabel, yesnoErrorPageType type, bool isPhishing)
        {
            string key = "http://yesno" + Guid.NewGuid().ToString("N");
            whitelistErrorHashes[key] = url;
            createErrorPage(browser, url, title, text + "<br/><br/><a href=\"" + key + "/\">" + yesLabel + "</a> &nbsp; <a href=\"" + key + "_/\">" + noLabel + "</a>");
        }
    }
}
