/*
 * Decides how CEF requests from the browser proceed: proxy logins, navigations, certificate errors
 * and links that open new windows. In banking mode, OnBeforeBrowse blocks main-frame navigations
 * to domains that are not whitelisted and shows a yes/no page instead. A later navigation to a key
 * of Global.whitelistErrorHashes plus "/" whitelists and loads the URL stored under that key; the
 * key plus "_/" closes the tab. Input without a domain is redirected to the search engine.
 * Certificate errors pass only for three codes, and only when Global.allowUnsecureCertificate is
 * set.
 */
using System;
using System.Collections.Generic;
using CefSharp;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using LanleTor;
using System.IO.Ports;
using static LanleTor.GeneralHelper;

namespace BrowserSubProcess.EventHandler
{
    public class RequestHandler : IRequestHandler
    {
        public RequestHandler()
        {
           
        }

        /// <summary>
        /// Returning true after Continue supplies credentials; returning false tells CEF to cancel
        /// the authentication request.
        /// </summary>
        public bool GetAuthCredentials(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, bool isProxy, string host, int port, string realm, string scheme, IAuthCallback callback)
        {
            if (isProxy)
            {
                String[] credentials = { Global.proxyUsername, Global.proxyPassword };
                // At exactly ten tries the counter jumps to 11, so the message box appears once
                // and the credential branch below stays closed.
                if (Global.currentProxy != null && Global.currentProxy.connectiontries == 10)
                {
                    Global.currentProxy.connectiontries = 11;
                    InterCommunication.getInstance().sendMessageBox("General.error", "General.cantuseproxy");
                }
                // Up to ten attempts reuse the stored proxy login. Example: tries 0 through 9 each
                // continue and count up. At 10 the message is shown and the error page follows,
                // and from 11 on only the error page appears.
                if (credentials != null && credentials[0] != null && credentials[1] != null && Global.currentProxy != null && Global.currentProxy.connectiontries < 10) {
                    Global.currentProxy.connectiontries++;
                    callback.Continue(credentials[0], credentials[1]);
                    return true;
                }
                // The error page is built on the UI thread, and the callback is cancelled and
                // disposed there.
                Program.mainForm.Invoke(new Action(() =>
                {

                    Global.createErrorPage(chromiumWebBrowser, "about:blank", LanguageHelper.getText("cantuseproxyTitle"), LanguageHelper.getText("cantuseproxy"));
                    callback.Cancel();
                    callback.Dispose();
                    return;
                }));

                return false;
            }

                    // Credentials are never supplied to servers other than the proxy.
                    callback.Dispose();
                    return false;
        }

        public IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame,
            IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling)
        {
            // One shared resource request handler serves every request.
            return WebBrowserWrapper.resourceRequestHandler;
        }

        /// <summary>
        /// Returning true cancels the navigation; returning false lets it go ahead.
        /// </summary>
        bool IRequestHandler.OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture,
            bool isRedirect)
        {
            try
            {
                // Extension, data:text and about:blank URLs skip the banking checks and load normally.
                if (request.Url.ToLower().StartsWith("chrome-extension"))
                {
                    return false;
                }
                if (request.Url.StartsWith("data:text") || request.Url.Equals("about:blank"))
                {
                    return false;
                }

                // Everything below applies only to main-frame navigations in banking mode; all
                // other navigations reach the final return and are allowed.
                if (frame.IsValid && frame.IsMain && Global.bankingmode)
                {
                    // A URL that is not whitelisted but has a domain is blocked on every path
                    // below, with the method returning true.
                    if (!Helper.isWhitelisted(request.Url) && GeneralHelper.GetDomain(request.Url) != null)
                    {
                        bool tempchange = false;
                        foreach (String waitinDomain in Global.whitelistErrorHashes.Keys)
                        {
                            // Example: for a key K, navigating to K + "/" whitelists and loads the
                            // URL stored under K, while K + "_/" blanks the tab and closes it.
                            if (request.Url.Equals(waitinDomain + "/") || request.Url.Equals(waitinDomain + "_/"))
                            {
                                if (request.Url.Equals(waitinDomain + "_/"))
                                {
                                    chromiumWebBrowser.GetBrowser().StopLoad();
                                    chromiumWebBrowser.GetBrowser().MainFrame.LoadUrl("about:blank");
                                    InterCommunication.getInstance().sendCloseTabToWPFandCloseTab(BrowserWrapperHandling.getId(chromiumWebBrowser));
                                    return true;
                                }
                                String url = Global.whitelistErrorHashes[waitinDomain];
                                String domain = LanleTor.GeneralHelper.GetDomain(url);
                                if (domain != null)
                                {
                                    // A verydangerous rating is passed on as isPossibleMalware
                                    // together with the new whitelist entry.
                                    GeneralHelper.sitetype severity = LanleTor.GeneralHelper.UrlIsSafe(url);
                                    WhiteListEntry wle = new WhiteListEntry
                                    {
                                        domain = domain,
                                        title = LanleTor.GeneralHelper.GetWebsiteTitle(url),
                                        url = url
                                    };
                                    // The entry is added to the whitelist before the worker loads
                                    // the stored URL.
                                    LanleTor.WhitelistGlobal.Addentrytowhitelist(wle);
                                    chromiumWebBrowser.GetBrowser().StopLoad();
                                    chromiumWebBrowser.GetBrowser().MainFrame.LoadUrl("about:blank");
                                    bool isPossibleMalware = false;
                                    if (severity == GeneralHelper.sitetype.verydangerous)
                                    {
                                        isPossibleMalware = true;
                                    }
                                    // The worker sends the domain, URL, title and malware flag
                                    // through InterCommunication, then loads the stored URL in the
                                    // tab.
                                    Thread worker = new Thread(() =>
                                    {
                                        InterCommunication.getInstance().sendWhiteListAndFavorite(domain, url, wle.title, isPossibleMalware);
                                        chromiumWebBrowser.GetBrowser().StopLoad();
                                        chromiumWebBrowser.GetBrowser().MainFrame.LoadUrl(url);
                                    });
                                    worker.Start();
                                }
                                else
                                {
                                    Global.createErrorPage(chromiumWebBrowser, "about:blank", "wrong url or domain", "this url or domain (" + url + ") is not valid and therefore cannot be added as a favorite");
                                }
                                // Each key is used once. Removing it inside the foreach works only
                                // because the return right after leaves the loop.
                                Global.whitelistErrorHashes.Remove(waitinDomain);


                                tempchange = true;
                                return true;


                            }
                        }
                        if (!tempchange)
                        {
                            GeneralHelper.sitetype severity = LanleTor.GeneralHelper.UrlIsSafe(request.Url);
                            // Any rating other than normal counts as phishing and selects the
                            // malware texts; in both text sets "#" is replaced by the domain.
                            bool isphishing = true;
                            if (severity == GeneralHelper.sitetype.normal)
                            {
                                isphishing = false;
                            }
                            Program.mainForm.Invoke(new Action(() =>
                            {
                                Global.createYesNoErrorPage(chromiumWebBrowser, request.Url, isphishing ? LanguageHelper.getText("banking.addtowhitelisttitlemalware") : LanguageHelper.getText("banking.addtowhitelisttitle"), isphishing ? LanguageHelper.getText("banking.ismalware").Replace("#", GeneralHelper.GetDomain(request.Url)) : LanguageHelper.getText("banking.addtowhitelisttext").Replace("#", GeneralHelper.GetDomain(request.Url)), LanguageHelper.getText("banking.siteissafe"), LanguageHelper.getText("banking.closetab"), Global.yesnoErrorPageType.asktoadd, isphishing);
                            }));
                        }

                        // The original navigation is cancelled, and the yes/no page takes its
                        // place.
                        return true;
                    }
                    else if (GeneralHelper.GetDomain(request.Url) == null)
                    {
                        // Input without a domain is sent to the search engine by putting it,
                        // escaped, in place of the replacer token.
                        String newurl = Global.defaultSearchEngineUrl.Replace(Global.defaultSearchEngineReplacer, Uri.EscapeDataString(request.Url));
                        // A worker thread stops the current load and loads the search URL, while
                        // returning true cancels the typed input as a navigation.
                        Thread worker2 = new Thread(() =>
                        {
                            chromiumWebBrowser.GetBrowser().StopLoad();
                            chromiumWebBrowser.GetBrowser().MainFrame.LoadUrl(newurl);
                        });
                        worker2.Start();
                        return true;
                    }
                }
            }
            catch(Exception e)
            {
                Program.Log.Error("error on requesthandler:", e);
                // In banking mode a check that fails blocks the navigation.
                return Global.bankingmode;
            }
            return false;
        }

        bool IRequestHandler.OnCertificateError(IWebBrowser chromiumWebBrowser, IBrowser browser, CefErrorCode errorCode, string requestUrl, ISslInfo sslInfo, IRequestCallback callback)
        {
            if (!callback.IsDisposed)
            {
                bool invalidCertificateButAllowed = false;
                // Codes are compared by enum name in lower case, so "certcommonnameinvalid"
                // matches CefErrorCode.CertCommonNameInvalid.
                if (errorCode.ToString().ToLower().Equals("certcommonnameinvalid") && Global.allowUnsecureCertificate)
                {
                    invalidCertificateButAllowed = true;
                }
                // For an error value with no named member, ToString gives the number itself, which
                // is how the "-214" comparison can match.
                if (errorCode.ToString().ToLower().Equals("certauthorityinvalid"))
                {
                    if(Global.allowUnsecureCertificate)
                        invalidCertificateButAllowed = true;
                }else if (errorCode.ToString().ToLower().Equals("-214"))
                {
                    if (Global.allowUnsecureCertificate)
                        invalidCertificateButAllowed = true;
                }

                if (invalidCertificateButAllowed)
                {
                    // Continue(true) lets the request go ahead despite the certificate error.
                    callback.Continue(true);
                    return true;
                }
                else
                {
                    // A refused certificate cancels the request, blanks the tab and shows the
                    // certificate error page on the UI thread. Returning true tells CEF the
                    // callback has been dealt with.
                    callback.Cancel();
                    callback.Dispose();
                    browser.StopLoad();
                    browser.MainFrame.LoadUrl("about:blank");
                    Program.mainForm.Invoke(new Action(() =>
                    {
                        Global.createErrorPage(chromiumWebBrowser, "about:blank", LanguageHelper.getText("CertificateTitle"), LanguageHelper.getText("CertificateDescription"));
                    }));
                    return true;
                }
            }
            // With the callback already disposed, nothing can be answered, so returning false
            // leaves the request to CEF's default, which cancels it.
            callback.Dispose();
            return false;
        }

        bool IRequestHandler.OnOpenUrlFromTab(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, WindowOpenDisposition targetDisposition, bool userGesture)
        {
            // The target URL goes to createTabAndSendItToWPF along with
            // Global.createNewTabOnLinkOpen; returning true keeps CEF from opening it itself.
            InterCommunication.getInstance().createTabAndSendItToWPF(targetUrl, WebBrowserWrapper.BrowserType.web, Global.createNewTabOnLinkOpen, null);



            // отмена открытия новго tab
            return true;
        }

        public void OnPluginCrashed(IWebBrowser chromiumWebBrowser, IBrowser browser, string pluginPath)
        {
           
        }

        public void OnRenderProcessTerminated(IWebBrowser chromiumWebBrowser, IBrowser browser, CefTerminationStatus status, int errorCode, string errorMessage)
        {
           
        }

        public void OnRenderViewReady(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
            
        }

        public bool OnSelectClientCertificate(IWebBrowser chromiumWebBrowser, IBrowser browser, bool isProxy, string host, int port, X509Certificate2Collection certificates, ISelectClientCertificateCallback callback)
        {
            // Returning false leaves client-certificate selection to CEF's default.
            return false;
        }

        public void OnDocumentAvailableInMainFrame(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
            
        }
    }
}
