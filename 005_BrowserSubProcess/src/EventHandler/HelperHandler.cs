/*
 * Connects CEF browser callbacks to the application: keyboard shortcuts for printing and leaving
 * fullscreen, request handling that adds a language header and turns failed main-frame responses
 * into searches or error pages, download tracking, cookie collection and popup placement. Work
 * that touches the window goes through Program.mainForm.Invoke. Some of these calls run on a
 * separately started thread so that the callback does not wait for the UI. Download records live
 * in Global.secureDownloads under the shared eventlock. Progress is reported through static events
 * that are raised on new threads. Behaviour is steered by Global settings such as blockPopUps,
 * useSearchEngineOn404 and defaultSearchEngineUrl.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using BrowserSubProcess.SecureHandling;
using CefSharp;
using CefSharp.WinForms;
using LanleTor.CommunicationHandling;
using LanleTor.Downloads;
using System.IO;
using System.Threading.Tasks;
using CefSharp.ResponseFilter;
using Newtonsoft.Json;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Specialized;
using System.Globalization;
using AbLog.Commons;
using WPF = System.Windows;

namespace BrowserSubProcess.EventHandler
{
    public class HtmlItemClickedEventArgs : EventArgs
    {
        public String Id { get; set; }
    }

    public class GetResponseEventArgs : EventArgs
    {
        public String ProjectId { get; set; }
        public string AutomationTaskId { get; set; }
        public String ResponseText { get; set; }
    }





    /// <summary>
    /// Follows Ctrl (Windows key code 17) and P (80) across separate key events to start printing,
    /// and treats Escape (27) as the way out of fullscreen.
    /// </summary>
    class KeyboardHandler : IKeyboardHandler
    {
        public bool strgpressed = false;
        private bool escdown = false;
        private bool waitforkeyup = false;
        private bool pispressed = false;
        private bool printwastriggered = false;
        /// <summary>
        /// Static, so it is shared by every instance; it counts events since the last Ctrl press
        /// and wraps back to 1 after 3.
        /// </summary>
        private static int keycount=0;

        public bool OnKeyEvent(IWebBrowser browserControl, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey)
        {
            // Trace: Ctrl RawKeyDown bumps keycount and then zeroes it, so the following P
            // RawKeyDown makes it 1 and can qualify. If any other event comes in between, P sees 2
            // and is ignored.
            if (keycount > 2)
            {
                keycount = 0;
            }
            keycount++;
                if (type == KeyType.RawKeyDown && windowsKeyCode == 17)// strg pressed
            {
                keycount = 0;
                this.strgpressed = true;
            }
            if (type == KeyType.KeyUp && windowsKeyCode == 17)// strg pressed
            {
                this.strgpressed = false;
            }
            // modifiers must equal ControlDown exactly, so Ctrl+Shift+P does not match. keycount
            // == 1 requires P to be the first event after Ctrl went down.
            if((type == KeyType.RawKeyDown)&&windowsKeyCode == 80 && modifiers== CefEventFlags.ControlDown && keycount == 1)// p pressed
            {
                pispressed = true;
            }
            if ((type == KeyType.KeyUp) && windowsKeyCode == 80 && modifiers == CefEventFlags.ControlDown && keycount == 1)// p pressed
            {
                pispressed = false;
            }
            if (pispressed&&strgpressed)
            {
                printwastriggered = true;
            }
            // All state is cleared before printing, so each print needs a fresh Ctrl press; the
            // key event itself is still not consumed, because the method goes on to return false.
            if (printwastriggered)
            {
                printwastriggered = false;
                strgpressed = false;
                pispressed = false;
                keycount = 0;

                // Invoke blocks until the UI thread runs Print, so it runs on its own thread to
                // keep this key callback from waiting.
                Thread t = new Thread(() =>
                {
                    Program.mainForm.Invoke((Action)(() =>
                    {
                        Program.mainForm.actualBrowser.Print();
                    }));   
                });
                t.Start();
            }

            // Escape is consumed (true) whether or not the window is fullscreen; escdown is set
            // and cleared within this one call.
            if (type == KeyType.RawKeyDown && windowsKeyCode == 27)
            {
                escdown = true;
                if (Program.mainForm.isFullscreen && escdown)
                {
                    Program.mainForm.Invoke((Action)(() =>
                    {
                        Program.mainForm.setOrUnsetFullscreen(false, true);
                    }));
                }
                escdown = false;
                return true;
            }
            return false;
        }

      

        /// <summary>
        /// Never intercepts keys before the page sees them.
        /// </summary>
        public bool OnPreKeyEvent(IWebBrowser browserControl, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut)
        {
            return false;
        }
    }

    class ResourceRequestHandler : IResourceRequestHandler
    {
        /// <summary>
        /// Computed once from the installed UI culture and then reused by every request, for
        /// example "en".
        /// </summary>
        static string languagestr;

        /// <summary>
        /// URL fallback order: the typed URL, then the browser's last URL, then the request URL.
        /// The text, escaped, replaces the placeholder in the search engine template.
        /// </summary>
        private void doSearch(IWebBrowser browserControl, IRequest request)
        {

            string url = Global.currentEnteredUrl;
            if (string.IsNullOrWhiteSpace(url))
            {
                url = BrowserWrapperHandling.getLastUrl(browserControl);
            }
            if (string.IsNullOrWhiteSpace(url))
            {
                url = request.Url;
            }
            string searchUrl = Global.defaultSearchEngineUrl.Replace(Global.defaultSearchEngineReplacer, Uri.EscapeDataString(url));
            // The current load is stopped first. The search URL is loaded after a 500 ms pause on
            // a separate thread, not from inside the calling callback. Example: typed text "foo
            // bar" becomes "foo%20bar" in the template.
            browserControl.Stop();
            Thread t = new Thread(() =>
            {
                Thread.Sleep(500);
                browserControl.Load(searchUrl);
            });
            t.Start();
        }

        /// <summary>
        /// Returning null here and in the next two methods leaves cookie access, resource handling
        /// and response filtering to CEF's defaults.
        /// </summary>
        public ICookieAccessFilter GetCookieAccessFilter(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request)
        {
            return null;
        }

        public IResourceHandler GetResourceHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request)
        {
            return null;
        }

        public IResponseFilter GetResourceResponseFilter(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IResponse response)
        {
            return null;
        }

        /// <summary>
        /// Appends Accept-Language with the two-letter code to the request headers. Add keeps any
        /// value already present, and the collection is assigned back to the request. Any exception
        /// is ignored and the request still continues.
        /// </summary>
        public CefReturnValue OnBeforeResourceLoad(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IRequestCallback callback)
        {
            if (languagestr == null)
            {
                languagestr = CultureInfo.InstalledUICulture.TwoLetterISOLanguageName;
            }
            try
            {
                NameValueCollection newHeaders = request.Headers;
                newHeaders.Add("Accept-Language", languagestr);
                request.Headers = newHeaders;
            }
            catch(Exception ex){}


            return CefReturnValue.Continue;
        }


        /// <summary>
        /// Only URLs starting with the case-sensitive prefix "mailto" return true; every other
        /// external protocol returns false.
        /// </summary>
        public bool OnProtocolExecution(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request)
        {
            if (request.Url.StartsWith("mailto"))
            {
                return true;
            }
            return false;
        }

        public void OnResourceLoadComplete(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IResponse response, UrlRequestStatus status, long receivedContentLength)
        {

        }

        public void OnResourceRedirect(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IResponse response, ref string newUrl)
        {
        }

        /// <summary>
        /// Only main-frame responses are examined. Each handled case triggers a search or an error
        /// page and returns true, and everything else returns false.
        /// </summary>
        public bool OnResourceResponse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IResponse response)
        {

            if (request.ResourceType == ResourceType.MainFrame)
            {
                if (response.StatusCode == 0)
                {
                    if (!Uri.TryCreate(Global.currentEnteredUrl, UriKind.Absolute, out Uri validatedUri) || validatedUri.Scheme != Uri.UriSchemeHttp)
                    {
                        doSearch(chromiumWebBrowser, request);
                        return true;
                    }


                }

                // A 404 without a Content-Type header always searches. With the header,
                // useSearchEngineOn404 chooses between a search and the localized 404 page.
                if (response.StatusCode == 404)
                {
                    if(response.Headers.Get("Content-Type")==null)
                    {
                        doSearch(chromiumWebBrowser, request);
                        return true;
                    }
                    else
                    {
                        if (Global.useSearchEngineOn404)
                        {
                            doSearch(chromiumWebBrowser, request);
                            return true;
                        }
                        else
                        {
                            // The error page is built on the UI thread, and Invoke holds this
                            // callback until it is done.
                            Program.mainForm.Invoke((Action)(() =>
                            {
                               
                                Global.createErrorPage(chromiumWebBrowser, request.Url, LanguageHelper.getText("404Title"), LanguageHelper.getText("404Description"));
                             }));
                            return true;
                        }
                    }
                    
                }
                if (response.StatusCode ==500)
                {

                    Program.mainForm.Invoke((Action)(() =>
                    {
                      
                        Global.createErrorPage(chromiumWebBrowser , request.Url, LanguageHelper.getText("500Title"), LanguageHelper.getText("500Description"));
                    }));
                    return true;
                }
                // A 523 without Content-Type follows the same http test as status 0; a 523 that
                // carries Content-Type falls through untouched.
                if (response.StatusCode == 523 && response.Headers.Get("Content-Type") == null)
                {
                    if (!Uri.TryCreate(Global.currentEnteredUrl, UriKind.Absolute, out Uri validatedUri) || validatedUri.Scheme != Uri.UriSchemeHttp)
                    {
                        doSearch(chromiumWebBrowser, request);
                        return true;
                    }
                    Program.mainForm.Invoke((Action)(() =>
                    {
                        Global.createErrorPage(chromiumWebBrowser, request.Url, LanguageHelper.getText("523Title"), LanguageHelper.getText("523Description"));
                    }));
                   
                    return true;
                }

                // Only a 520 that has a Content-Type header gets the quota page; a 520 without one
                // falls through.
                if (response.StatusCode == 520 && response.Headers.Get("Content-Type") != null)
                {
                    Program.mainForm.Invoke((Action)(() =>
                    {
                        Global.createErrorPage(chromiumWebBrowser, request.Url, LanguageHelper.getText("quotaExceededTitle"), LanguageHelper.getText("quotaExceededDescription"));
                    }));
                    return true;
                }
                // Covers 501 to 511 without Content-Type. Text keys come from the number, so 503
                // looks up "503Title" and "503Description".
                if (response.StatusCode > 500 && response.StatusCode < 512 && response.Headers.Get("Content-Type") == null)
                {
                    Program.mainForm.Invoke((Action)(() =>
                    {
                        Global.createErrorPage(chromiumWebBrowser, request.Url, LanguageHelper.getText(response.StatusCode + "Title"), LanguageHelper.getText(response.StatusCode + "Description"));
                    }));
                    return true;
                }

                // The header name and the value "200" are compared case-sensitively; a match tells
                // the WPF channel to activate the server options.
                if (response.StatusCode == 200)
                {
                    NameValueCollection headers = response.Headers;
                    foreach (string name in headers)
                    {
                        string value = headers[name];
                        if (name.Equals("priweb-options") && value.Equals("200"))
                        {
                            InterCommunication.getInstance().SendTypeMessage(InterCommunication.ChannelWPF, EventHandlingObject.EventType.activate_serveroptions);
                        }
                    }
                    
                }

                // Reached only by main-frame responses not handled above. connectiontries goes
                // back to 0 once it is above 5.
                if (Global.currentProxy != null)
                {
                    if (Global.currentProxy.connectiontries > 5)
                    {
                        Global.currentProxy.connectiontries = 0;
                    }
                }
            }
            return false;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Records each accepted download as a SecureDownload keyed by the CEF download id and keeps
    /// that record in step with CEF's progress updates.
    /// </summary>
    public class BrowserDownloadHandler : IDownloadHandler
    {
        /// <summary>
        /// Held while a record is created and added, and while OnDownloadUpdated changes one.
        /// </summary>
        public static readonly Object eventlock = new Object();

        #region events
        /// <summary>
        /// Static events shared by all instances. Each raise runs on a new thread, so subscribers
        /// may run concurrently and in any order.
        /// </summary>
        public static event EventHandler<Object> Alarm;
        public static event EventHandler<Object> DownloadAdded;
        public static event EventHandler<Object> DownloadDeleted;
        #endregion events

        #region idownloadhandler
        /// <summary>
        /// Returns true in every case. When the save dialog is cancelled, the item is marked
        /// cancelled, the callback is disposed and no record is created.
        /// </summary>
        public bool OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback)
        {
            string locationstring = Global.defaultDownloadLocation;
            if (Global.alwaysAskForDownloadLocation)
            {
                var sfd = new System.Windows.Forms.SaveFileDialog();
                sfd.Title = "Save File as";
                sfd.InitialDirectory = Global.defaultDownloadLocation+"\\";
                sfd.FileName = downloadItem.SuggestedFileName;
                // The dialog needs the STA UI thread, not the CEF thread this runs on.
                if ((System.Windows.Forms.DialogResult)Program.mainForm.Invoke(new Func<System.Windows.Forms.DialogResult>(() => sfd.ShowDialog())) == System.Windows.Forms.DialogResult.OK)
                {
                    // The chosen path is split into name and folder. Example: "C:\Dl\a.zip" gives
                    // SuggestedFileName "a.zip" and location "C:\Dl".
                    FileInfo fi = new FileInfo(sfd.FileName);
                    downloadItem.SuggestedFileName = fi.Name;
                     locationstring = fi.Directory.FullName;
                }
                else
                {
                    downloadItem.IsCancelled = true;
                    callback.Dispose();
                }
            }
            // A trailing backslash lets the folder and file name be joined directly, for example
            // "C:\Dl\" + "a.zip".
            if (!locationstring.EndsWith("\\"))
            {
                locationstring = locationstring + "\\";
            }
            if (!downloadItem.IsCancelled)
            {
                SecureDownload sd = null;
                lock (eventlock)
                {
                    // The key is downloadItem.Id as a string; OnDownloadUpdated looks records up
                    // by that same key.
                    sd = new SecureDownload(downloadItem.SuggestedFileName, downloadItem.Url.ToString(), locationstring + downloadItem.SuggestedFileName, downloadItem.Id.ToString());
                    Global.secureDownloads.addDownload(sd);
                }
                if (DownloadAdded != null)
                {
                    Thread t = new Thread(() => DownloadAdded.Invoke(this, sd)){Name="DownloAdadded"};
                    t.Start();
                }
                // The path is passed with false, so CEF saves there without showing its own
                // dialog.
                callback.Continue(locationstring + downloadItem.SuggestedFileName, false);
            }
            return true;
        }

        /// <summary>
        /// Raises DownloadDeleted with a null sender and null arguments.
        /// </summary>
        public static void TriggerDownloadDeleted()
        {
            if (DownloadDeleted != null)
            {
                Thread t = new Thread(() => DownloadDeleted.Invoke(null, null)){Name="DownloaDeleted"};
                t.Start();
            }
        }

        /// <summary>
        /// Raises Alarm for a record changed outside a CEF callback, with a null sender.
        /// </summary>
        public static void UpdateDownload(SecureDownload sd)
        {
            if (Alarm != null)
            {
                Thread t = new Thread(() => Alarm.Invoke(null, sd)){Name="Downloadlarm"};
                t.Start();
            }
        }

        /// <summary>
        /// Ignores ids that have no record. Each flag is copied only once, and a user request in
        /// sd.cancel cancels the CEF download a single time because isCanceled is then set.
        /// </summary>
        public void OnDownloadUpdated(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback)
        {
            if (Global.secureDownloads.GetDownloads() != null)
            {
                if (Global.secureDownloads.GetDownloads().ContainsKey(downloadItem.Id.ToString()))
                {
                    Monitor.Enter(eventlock);
                    
                    SecureDownload sd = Global.secureDownloads.GetDownloads()[downloadItem.Id.ToString()];
                    if (downloadItem.IsComplete && !sd.isComplete)
                    {
                        sd.percentComplete = 100;
                        sd.isComplete = true;
                    }
                    if (downloadItem.IsCancelled && !sd.isCanceled)
                    {
                        sd.isCanceled = true;
                    }
                    if (sd.cancel && !sd.isCanceled)
                    {
                        sd.isCanceled = true;
                        callback.Cancel();
                    }
                    // Progress is copied only when speed, bytes or percent is non-zero, so an
                    // all-zero update keeps the earlier figures.
                    if (downloadItem.CurrentSpeed != 0 || downloadItem.ReceivedBytes != 0 || downloadItem.PercentComplete != 0)
                    {
                        sd.percentComplete = downloadItem.PercentComplete;
                        sd.receivedBytes = downloadItem.ReceivedBytes;
                        sd.totalBytes = downloadItem.TotalBytes;
                        sd.currentSpeed = downloadItem.CurrentSpeed;
                    }
                    // The lock is released before Alarm is raised, so subscribers do not run under
                    // eventlock.
                    Monitor.Exit(eventlock);
                    if (Alarm != null)
                    {
                        Thread t = new Thread(() => Alarm.Invoke(this, sd)){Name="DownloadAlarm"};
                        t.Start();
                    }
                }
            }

        }
        #endregion idownloadhandler

        public bool CanDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, string url, string requestMethod)
        {
            //return false to deny
            return true;
        }
    }

    /// <summary>
    /// Gathers cookies from a CEF visit and hands them out through Task.
    /// </summary>
    class CookieCollector : ICookieVisitor
    {
        private readonly TaskCompletionSource<List<Cookie>> _source = new TaskCompletionSource<List<Cookie>>();
        public List<Cookie> cookies=new List<Cookie>();
        public List<Cookie> bufferedCookies = new List<Cookie>();
      
        public bool Visit(Cookie cookie, int count, int total, ref bool deleteCookie)
        {
            bufferedCookies.Add(cookie);
            // count is zero-based, so the last cookie has count == total - 1; with total 3, the
            // result is set on count 2. A copy is handed over so that clearing the buffer in
            // Dispose does not empty it.
            if (count==total-1)
            {
                _source.SetResult(new List<Cookie>(bufferedCookies));
            }
            return true;
        }

        public Task<List<Cookie>> Task
        {
            get { return _source.Task; }
        }

        /// <summary>
        /// Builds a Cookie-header value such as "a=1; b=2" from cookies named a and b; an empty
        /// list gives "".
        /// </summary>
        public static string GetCookieHeader(List<CefSharp.Cookie> cookies)
        {
            var builder = new StringBuilder();
            var separator = string.Empty;
            foreach (var cookie in cookies)
            {
                builder.Append(separator);
                builder.Append(cookie.Name);
                builder.Append('=');
                builder.Append(cookie.Value);

                separator = "; ";
            }

            return builder.ToString();
        }

        public void Dispose()
        {
            // With no cookies Visit never runs, so the task completes here, empty.
            _source.TrySetResult(new List<Cookie>());
            // The lists are cleared only after the task has its result; the task keeps its own
            // copy.
            this.cookies.Clear();
            this.bufferedCookies.Clear();
        }
    }

    class BrowserLifeSpanHandler : ILifeSpanHandler
    {
        /// <summary>
        /// Returns false for disposed or popup browsers and true for all others.
        /// </summary>
        public bool DoClose(IWebBrowser browserControl, IBrowser browser)
        {
            if (browser.IsDisposed || browser.IsPopup)
            {
                return false;
            }
            return true;
        }

        public void OnAfterCreated(IWebBrowser browserControl, IBrowser browser)
        {
        }

        public void OnBeforeClose(IWebBrowser browserControl, IBrowser browser)
        {
        }

        /// <summary>
        /// The two flags give four cases. Blocking without tabs cancels the popup. Tabs without
        /// blocking sends tab-like dispositions to WPF as new tabs. When both flags are true or
        /// both false, a normal popup window is created.
        /// </summary>
        public bool OnBeforePopup(IWebBrowser browserControl, IBrowser browser, IFrame frame, String targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser)
        {
            if (Global.blockPopUps&&!Global.createTabInsteadOfPopups)
            {
                newBrowser = null;
                return true;
            }
            if(!Global.blockPopUps&&Global.createTabInsteadOfPopups)
            {
                if (targetDisposition == WindowOpenDisposition.NewForegroundTab || targetDisposition == WindowOpenDisposition.NewBackgroundTab || targetDisposition==WindowOpenDisposition.SingletonTab || targetDisposition==WindowOpenDisposition.NewWindow)
                {
                    InterCommunication.getInstance().createTabAndSendItToWPF(targetUrl, WebBrowserWrapper.BrowserType.web,true);
                    newBrowser = null;
                    return true;
                }
            }

            // Missing sizes become 1024 by 768. X or Y outside the primary screen becomes 0, so X
            // = -50 ends up at 0.
            if (windowInfo.Width<1)
            {
                windowInfo.Width = 1024;
            }
            if (windowInfo.Height < 1)
            {
                windowInfo.Height = 768;
            }
            if (windowInfo.X<0||windowInfo.X > WPF.SystemParameters.PrimaryScreenWidth)
            {
                windowInfo.X =0;
            }
            if (windowInfo.Y < 0 || windowInfo.Y > WPF.SystemParameters.PrimaryScreenHeight)
            {
                windowInfo.Y = 0;
            }
            browserSettings = (browserControl as ChromiumWebBrowser).BrowserSettings;

            // A null newBrowser with false lets CEF create the popup window itself.
            newBrowser = null;   
            return false;
        }
    }
}
