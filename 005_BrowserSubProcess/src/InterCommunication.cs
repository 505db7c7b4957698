/*
 * Connects this browser process to a host UI process over XDMessaging channels. Incoming JSON text
 * on the channel registered in Init is deserialized into EventHandlingObject instances, queued in
 * a ConcurrentQueue and signalled through a ManualResetEvent. A single background thread dequeues
 * them and dispatches by event type to tab, window, navigation, whitelist, proxy, settings and
 * shutdown handling, marshalling form work onto the main form with Invoke. Outgoing notifications
 * such as new tabs, URL and title changes, loading and download state are serialized to JSON and
 * broadcast on ChannelWPF, and every send path checks that Init has run and that shutdown has not
 * cleared running. Init must be called once with a channel before anything is received or sent,
 * and Dispose undoes its subscriptions and tears down the browser wrappers.
 */
using CefSharp.WinForms;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using LanleTor.Downloads;
using XDMessaging;
using Newtonsoft.Json;
using LanleTor.CommunicationHandling;
using BrowserSubProcess.EventHandler;
using LanleTor;
using CefSharp;
using BrowserSubProcess.SecureHandling;

namespace BrowserSubProcess
{
    internal class InterCommunication
    {
        /// <summary>
        /// Fixed channel identifiers shared with the other process; every outgoing notification in
        /// this class is broadcast on ChannelWPF.
        /// </summary>
        public static readonly string ChannelWPF = "1c1010ff62db8a3fda4c75beef11f654f85a38267f650ef3449c1516d1a6659d";
        public static readonly string ChannelFORMS = "531d86cb3eec24c5a03b604e289069d48ce9ba93f63f19f805480bc1a5d63d9a";
        /// <summary>
        /// Created in the constructor and set to null in Dispose; Dispose clears running first, and
        /// every send checks running before using it.
        /// </summary>
        private IXDBroadcaster broadcaster;

        private XDMessagingClient client;

        /// <summary>
        /// Loop condition of the handler thread and gate for enqueuing and sending; cleared by
        /// Dispose and by the closeProgram message.
        /// </summary>
        private bool running = true;
        private IXDListener listener;
        /// <summary>
        /// Channel passed to Init; datagrams arriving on any other channel are ignored by
        /// Listener_MessageReceived.
        /// </summary>
        private string usedchannel;

        /// <summary>
        /// Set at the start of Init so a second Init returns early; also gates all sends and
        /// decides whether Dispose has anything to unregister.
        /// </summary>
        public bool initialized = false;
        private Thread messageThread;

        /// <summary>
        /// Filled by the listener callback and drained by the handler thread, or emptied at once by
        /// closeProgram.
        /// </summary>
        private ConcurrentQueue<EventHandlingObject> ehoList = new ConcurrentQueue<EventHandlingObject>();

        /// <summary>
        /// Starts signalled, so the handler thread's first wait on an empty queue returns
        /// immediately and then resets the event.
        /// </summary>
        private ManualResetEvent messageThreadEvent = new ManualResetEvent(true);

        /// <summary>
        /// Serializes tab and window operations between the handler thread and other callers of
        /// addTab, closeTab or setTab; C# lock is reentrant, so addTab and setTab can take it again
        /// while a switch case already holds it.
        /// </summary>
        private static object concurrentLock = new object();

        private static object whitelistcreationlock = new object();

        private static object selectinglock = new object();

        /// <summary>
        /// Timestamp refreshed by the refreshSizeTime and setcoordinates messages.
        /// </summary>
        public DateTime sizeWasChanged = DateTime.Now;

        /// <summary>
        /// Only the sending side is built here; the listener is created in Init once a channel is
        /// known.
        /// </summary>
        private InterCommunication()
        {
            client = new XDMessagingClient();
            broadcaster = client.Broadcasters.GetBroadcasterForMode(XDTransportMode.HighPerformanceUI);
        }

        /// <summary>
        /// Eagerly created singleton returned by getInstance.
        /// </summary>
        private static InterCommunication _I = new InterCommunication();

        /// <summary>
        /// Raised by bringtToFront, which marshals it onto the main form's thread when needed.
        /// </summary>
        public static event EventHandler<object> bringToFront;

        public static event EventHandler<object> bringToBack;

        /// <summary>
        /// The topmost events are raised inside Program.mainForm.Invoke, so handlers run on the
        /// form's thread.
        /// </summary>
        public static event EventHandler<object> enableTopMost;

        public static event EventHandler<object> disableTopMost;

        /// <summary>
        /// Raised directly on the handler thread during closeProgram, before Dispose runs.
        /// </summary>
        public static event EventHandler<object> close;

        public static InterCommunication getInstance()
        {
            return _I;
        }

        /// <summary>
        /// Clears running first so the handler loop and every send stop; if Init never ran, that is
        /// all this method does.
        /// </summary>
        public void Dispose()
        {
            this.running = false;
            if (this.initialized)
            {
                this.broadcaster = null;
                this.listener.UnRegisterChannel(usedchannel);
                this.listener.MessageReceived -= this.Listener_MessageReceived;
                this.listener.Dispose();

                //eventhandling
                BrowserDownloadHandler.Alarm -= BrowserDownloadHandler_Alarm;
                // Detaches the download handlers attached in Init so download events no longer
                // produce outgoing messages.
                BrowserDownloadHandler.DownloadAdded -= BrowserDownloadHandler_DownloadAdded;
                BrowserDownloadHandler.DownloadDeleted -= BrowserDownloadHandler_DownloadDeleted;

                //close messagehandler thread
                for (int i = 0; i < 10; i++)
                {
                    // Setting the event wakes the handler thread if it is blocked in WaitOne; it
                    // then sees running is false and leaves its loop.
                    this.messageThreadEvent.Set();
                }

                //browserwrapper
                Program.mainForm.removePancelControl();
                // The panel is emptied before the wrappers are disposed, and the selection is
                // reset to null last.
                BrowserWrapperHandling.disposeWrappers();
                BrowserWrapperHandling.clearBrowsers(true);
                BrowserWrapperHandling.setSelectedBrowser(null);
            }
        }

        /// <summary>
        /// Set by Init; when false, Listener_MessageReceived drops every incoming message without
        /// deserializing it.
        /// </summary>
        public bool JSON = true;

        /// <summary>
        /// Builds the current proxy from the message keys proxyurl, serialid, id and country, then
        /// calls removeProxies on the wrappers. Both callers check that proxyurl is present first.
        /// serialid is parsed from its ToString form, so a JSON number (boxed as long) and a
        /// numeric string both work, while any non-integer text makes int.Parse throw. The provider
        /// id is kept as whatever object the deserializer produced.
        /// </summary>
        public void setProxy(EventHandlingObject obj)
        {
            string proxyurl = (string)obj.keyValues["proxyurl"];

            int id = int.Parse(obj.keyValues["serialid"].ToString());
            var providerId = obj.keyValues["id"];

            string country = (string)obj.keyValues["country"];

            Global.currentProxy = new Proxy() { dnsName = proxyurl, serialId = id, id = providerId, country = country };
            BrowserWrapperHandling.removeProxies();
        }

        /// <summary>
        /// Encodes the text with Encoding.Default and decodes those bytes as UTF-8. For ASCII-only
        /// text the bytes are the same in both encodings, so a plain ASCII address comes back
        /// unchanged; other characters depend on the system code page. A null argument throws when
        /// ToString is called.
        /// </summary>
        private string castToUTF8String(object obj)
        {
            byte[] ptext = System.Text.Encoding.Default.GetBytes(obj.ToString());
            return System.Text.Encoding.UTF8.GetString(ptext);
        }


        /// <summary>
        /// Wrapper proxies are removed before Global.currentProxy is cleared.
        /// </summary>
        public void removeProxy()
        {
            BrowserWrapperHandling.removeProxies();
            Global.currentProxy = null;
        }

        /// <summary>
        /// Body of the single background thread started by Init; it processes at most one queued
        /// message per loop pass. Back, forward, stop and reload catch and log their own
        /// exceptions, but most other cases do not, so a missing key or a bad cast there propagates
        /// out of this thread method.
        /// </summary>
        public void MessageHandlerThread()
        {
            while (this.running)
            {

                // Because the count is checked before every wait, an item whose Set was cleared by
                // the Reset below is still found on the next pass instead of waiting for another
                // signal.
                if (this.ehoList.Count == 0)
                {
                    this.messageThreadEvent.WaitOne();
                    this.messageThreadEvent.Reset();
                }

                // Checked again after waking so that the Set from Dispose ends the loop without
                // handling anything further.
                if (!this.running)
                {
                    break;
                }

                EventHandlingObject result = null;
                // TryDequeue can fail if closeProgram has just emptied the queue; the loop then
                // goes round again.
                if (this.ehoList.TryDequeue(out result))
                {
                    Console.WriteLine("got message:" + result.eventType.ToString());

                    EventHandlingObject.EventType type = result.eventType;

                    switch (type)
                    {

                        // Applies the full settings set, then registers an about:blank wrapper
                        // under the fixed id "dummywrapper".
                        case EventHandlingObject.EventType.initdata:
                            ReloadAppSettings(result);
                            WebBrowserWrapper dummyWrapper = new WebBrowserWrapper("about:blank", WebBrowserWrapper.BrowserType.web, "dummywrapper");
                            BrowserWrapperHandling.addBrowser("dummywrapper", dummyWrapper, true);
                            break;
                        case EventHandlingObject.EventType.refreshSizeTime:
                            this.sizeWasChanged = DateTime.Now;
                            break;
                        // The (bool) unbox only succeeds when the JSON value was a true or false
                        // literal; a quoted "true" would throw here.
                        case EventHandlingObject.EventType.setBankingMode:
                            Global.bankingmode = (bool)result.keyValues["bankingmode"];
                            break;
                        //white list handling
                        case EventHandlingObject.EventType.resetWhiteList:
                            WhitelistGlobal.ResetWhiteList();
                            break;
                        // Expects a JSON array whose elements are JValue strings. A value that is
                        // not IEnumerable is skipped entirely, and each entry is reduced to its
                        // domain, so entries whose domain comes back blank are not added.
                        case EventHandlingObject.EventType.whitelist:
                            var list = result.keyValues["whitelist"] as System.Collections.IEnumerable;
                            if (list != null)
                            {
                                int count = 0;
                                // The first pass only counts the items so the array can be sized
                                // before the second pass copies them.
                                foreach (object item in list)
                                {
                                    count += 1;
                                }

                                string[] array = new string[count];
                                count = 0;
                                
                                foreach (object item in list)
                                {
                                    array[count] = (string)((Newtonsoft.Json.Linq.JValue)item).Value;
                                    count += 1;
                                }
                                
                                foreach (string item in array)
                                {
                                    string domain = GeneralHelper.GetDomain(item);
                                    if (!string.IsNullOrWhiteSpace(domain))
                                    {
                                        WhitelistGlobal.Addentrytowhitelist(new WhiteListEntry()
                                        {
                                            domain = domain,
                                            url = item
                                        });
                                    }
                                }
                            }
                            break;

                        // Runs synchronously on the form's thread, so the handler thread waits
                        // until the move and resize are done.
                        case EventHandlingObject.EventType.setcoordinates:

                            Program.mainForm.Invoke(new Action(() =>
                        {
                            lock (concurrentLock)
                            {
                                sizeWasChanged = DateTime.Now;
                                // Values go through ToString before int.Parse, so both JSON
                                // integers and numeric strings are accepted, while text such as
                                // "800.5" throws.
                                int x = int.Parse(result.keyValues["x"].ToString());
                                int y = int.Parse(result.keyValues["y"].ToString());
                                int width = int.Parse(result.keyValues["w"].ToString());
                                int height = int.Parse(result.keyValues["h"].ToString());
                                bool bringToTop = false;
                                // Any negative x or y leaves the position alone; for example x=-1,
                                // y=200 keeps the window where it is, and only a size change can
                                // still bring it to front.
                                if (x > -1 && y > -1)
                                {
                                    Program.mainForm.Top = y;
                                    Program.mainForm.Left = x;
                                    bringToTop = true;
                                }

                                // Resizes and calls setPanelSize only on an actual change; a
                                // repeated identical size neither resizes nor brings the window to
                                // front unless it was also moved.
                                if (Program.mainForm.Size.Width != width || Program.mainForm.Size.Height != height)
                                {
                                    Program.mainForm.Size = new System.Drawing.Size(width, height);
                                    Program.mainForm.setPanelSize();
                                    bringToTop = true;
                                }

                                if (bringToTop)
                                {
                                    // Inside Invoke, InvokeRequired is false, so bringtToFront
                                    // raises its event directly on this thread.
                                    bringtToFront();
                                }
                            }
                        }));

                            break;
                        case EventHandlingObject.EventType.visibility:

                            lock (concurrentLock)
                            {
                                // The window is shown before bringtToFront is called, so the front
                                // request applies to a visible form; hiding does not touch the
                                // z-order.
                                if ((bool)result.keyValues["visibility"])
                                {
                                    Program.mainForm.Invoke(new Action(() =>
                                    {
                                        Program.mainForm.Visible = true;
                                    }));
                                    bringtToFront();
                                }
                                else
                                {
                                    Program.mainForm.Invoke(new Action(() =>
                                    {
                                        Program.mainForm.Visible = false;
                                    }));
                                }
                            }
                            break;
                        case EventHandlingObject.EventType.newtab:

                            lock (concurrentLock)
                            {
                                WebBrowserWrapper.BrowserType enumType = WebBrowserWrapper.BrowserType.web;
                                // Only the exact string "quota" selects a quota browser; any other
                                // type value falls back to web.
                                if (result.keyValues["type"].Equals("quota"))
                                {
                                    enumType = WebBrowserWrapper.BrowserType.quota;
                                }
                                string url = castToUTF8String(result.keyValues["url"]);

                                // The tab id comes from the host, and addTab ignores the message
                                // when a wrapper with that id already exists.
                                addTab(url, enumType, result.keyValues["tabid"].ToString(), (bool)result.keyValues["select"]);
                            }
                            break;

                        case EventHandlingObject.EventType.settab:
                            lock (concurrentLock)
                            {
                                string tabid = result.keyValues["tabid"].ToString();
                                setTab(tabid);
                            }
                            break;

                        case EventHandlingObject.EventType.bringtofront:
                            lock (concurrentLock)
                            {
                                bringtToFront();
                            }
                            break;
                        case EventHandlingObject.EventType.print:
                            lock (concurrentLock)
                            {
                                // Print is skipped when no tab is selected.
                                WebBrowserWrapper browser = BrowserWrapperHandling.getSelectedBrowser();
                                if (browser != null)
                                {
                                    browser.getBrowser().Print();
                                }
                            }
                            break;

                        case EventHandlingObject.EventType.back:
                            lock (concurrentLock)
                            {
                                try
                                {
                                    // With no selected tab this throws a NullReferenceException,
                                    // which is caught and logged like any other failure; forward,
                                    // stop and reload below follow the same pattern.
                                    BrowserWrapperHandling.getSelectedBrowser().getBrowser().GetBrowser().GoBack();
                                }
                                catch (Exception ex)
                                {
                                    Program.Log.Error("Error on back browser:", ex);
                                }
                            }
                            break;

                        case EventHandlingObject.EventType.forward:
                            lock (concurrentLock)
                            {
                                try
                                {
                                    BrowserWrapperHandling.getSelectedBrowser().getBrowser().GetBrowser().GoForward();
                                }
                                catch (Exception ex)
                                {
                                    Program.Log.Error("Error on forward browser:", ex);
                                }
                            }
                            break;

                        case EventHandlingObject.EventType.stop:
                            lock (concurrentLock)
                            {
                                try
                                {
                                    BrowserWrapperHandling.getSelectedBrowser().getBrowser().GetBrowser().StopLoad();
                                }
                                catch (Exception ex)
                                {
                                    Program.Log.Error("Error on stop browser:", ex);
                                }
                            }
                            break;
                        case EventHandlingObject.EventType.reload:
                            lock (concurrentLock)
                            {
                                try
                                {
                                    // Passing false reloads without ignoring the cache.
                                    BrowserWrapperHandling.getSelectedBrowser().getBrowser().GetBrowser().Reload(false);
                                }
                                catch (Exception ex)
                                {
                                    Program.Log.Error("Error on reload browser:", ex);
                                }
                            }
                            break;

                        case EventHandlingObject.EventType.load:
                            lock (concurrentLock)
                            {
                                // Nothing is loaded when no tab is selected.
                                if (BrowserWrapperHandling.getSelectedBrowser() != null)
                                {
                                    string url = castToUTF8String(result.keyValues["url"]);
                                    // A blank URL falls back to the tab's last used URL: url ""
                                    // with a non-blank lastUsedUrl reloads that address, and if
                                    // both are blank the blank value is loaded.
                                    if (string.IsNullOrWhiteSpace(url) && !string.IsNullOrWhiteSpace(BrowserWrapperHandling.getSelectedBrowser().lastUsedUrl))
                                    {
                                        url = BrowserWrapperHandling.getSelectedBrowser().lastUsedUrl;
                                    }
                                    Global.currentEnteredUrl = url;
                                    BrowserWrapperHandling.getSelectedBrowser().Load(url);
                                }
                            }
                            break;

                        case EventHandlingObject.EventType.downloadinfo:
                            lock (concurrentLock)
                            {
                                // The nested JSON object becomes JSON text again through ToString
                                // and is then deserialized into a SecureDownload, the reverse of
                                // what sendDownloadStates sends.
                                SecureDownload sd = JsonConvert.DeserializeObject<SecureDownload>(result.keyValues["secureDownload"].ToString());
                                Global.secureDownloads.setDownload(sd);
                            }
                            break;

                        case EventHandlingObject.EventType.closeProgram:
                            lock (concurrentLock)
                            {
                                // Clearing running under the lock stops new messages from being
                                // queued, and the drain discards ones already waiting.
                                this.running = false;
                                EventHandlingObject item = null;
                                while (!this.ehoList.IsEmpty)
                                {
                                    this.ehoList.TryDequeue(out item);
                                }
                            }

                            Program.mainForm.Invoke(new Action(() =>
                            {
                                Program.mainForm.Visible = false;
                            }));

                            // Listeners of close run before Dispose tears down the listener and
                            // wrappers; because running is already false, the loop ends after this
                            // case.
                            close?.Invoke(null, null);
                            //dispose communication
                            this.Dispose();
                            break;

                        case EventHandlingObject.EventType.closetab:
                            lock (concurrentLock)
                            {
                                // Closes only the local wrapper; unlike
                                // sendCloseTabToWPFandCloseTab, nothing is sent back to the host.
                                string tabId = result.keyValues["tabid"].ToString();
                                string selectinstead = result.keyValues["selectinstead"].ToString();
                                closeTab(tabId);
                            }
                            break;

                        case EventHandlingObject.EventType.setProxy:
                            if (!result.keyValues.ContainsKey("proxyurl"))
                            {
                                // continue skips straight to the next loop pass, so a setProxy
                                // message without proxyurl is dropped silently.
                                continue;
                            }
                            setProxy(result);
                            break;

                        case EventHandlingObject.EventType.removeProxy:
                            removeProxy();
                            break;
                        case EventHandlingObject.EventType.getFormsHandle:
                            Program.mainForm.Invoke(new Action(() =>
                            {
                                String handle = null;
                                try
                                {
                                    // The handle is sent as its decimal Int64 text; if reading it
                                    // throws, no reply is sent at all.
                                    handle = (CefMainFrm.thisHandle).ToInt64().ToString();
                                }
                                catch (Exception)
                                {
                                }

                                if (handle != null)
                                {
                                    // The reply goes out on ChannelWPF under the key "handle" with
                                    // the same event type as the request.
                                    SendMessage(InterCommunication.ChannelWPF, EventHandlingObject.EventType.getFormsHandle, "handle", handle);
                                }
                            }));
                            break;

                        case EventHandlingObject.EventType.enableTopMost:
                            Program.mainForm.Invoke(new Action(() =>
                            {
                                if (enableTopMost != null)
                                {
                                    enableTopMost.Invoke(null, null);
                                }
                            }));
                            break;

                        case EventHandlingObject.EventType.disableTopMost:
                            Program.mainForm.Invoke(new Action(() =>
                            {
                                if (disableTopMost != null)
                                {
                                    disableTopMost.Invoke(null, null);
                                }
                            }));
                            break;
                        case EventHandlingObject.EventType.setblankbrowser:
                            Program.mainForm.Invoke(new Action(() =>
                            {
                                // Clears the form's panel without closing or deselecting any
                                // wrapper.
                                Program.mainForm.removePancelControl();
                            }));
                            break;
                        // Same type and URL handling as newtab, but the tab id is generated
                        // locally and the host is told about the new tab.
                        case EventHandlingObject.EventType.newtabwithwpfnotification:
                            lock (concurrentLock)
                            {
                                WebBrowserWrapper.BrowserType enumType = WebBrowserWrapper.BrowserType.web;
                                if (result.keyValues["type"].Equals("quota"))
                                {
                                    enumType = WebBrowserWrapper.BrowserType.quota;
                                }
                                string url = castToUTF8String(result.keyValues["url"]);
                                createTabAndSendItToWPF(url, enumType, (bool)result.keyValues["select"]);
                            }
                            break;

                        // Uses the same keys as ReloadAppSettings except ischip, and every key
                        // must be present with the right JSON type or a cast throws.
                        case EventHandlingObject.EventType.SETTINGSCHANGED:
                            Global.allowUnsecureCertificate = (bool)result.keyValues["allowUnsecureCertificate"];
                            Global.defaultSearchEngineUrl = (string)result.keyValues["defaultSearchEngineUrl"];
                            Global.useSearchEngineOn404 = (bool)result.keyValues["useSearchEngineOn404"];
                            Global.createNewTabOnLinkOpen = (bool)result.keyValues["createNewTabOnLinkOpen"];
                            Global.ranomizeUserAgent = (bool)result.keyValues["randomizeUserAgent"];
                            Global.defaultDownloadLocation = (string)result.keyValues["defaultDownloadLocation"];
                            Global.defaultUrl = (string)result.keyValues["defaultUrl"];
                            Global.startupPageUrl = (string)result.keyValues["startupPageUrl"];
                            Global.alwaysAskForDownloadLocation = (bool)result.keyValues["alwaysAskForDownloadLocation"];
                            Global.blockPopUps = (bool)result.keyValues["blockPopUps"];
                            Global.createTabInsteadOfPopups = (bool)result.keyValues["createTabInsteadOfPopups"];
                            Global.useConnectionTimeout = (bool)result.keyValues["useconnectiontimeout"];
                            Global.enableFlash = (bool)result.keyValues["enableflash"];
                            break;
                    }

                }
            }
        }



        /// <summary>
        /// Applies the initdata payload in a fixed order. The whitelist is reset first so the
        /// language default list loads into an empty list. Proxy credentials are replaced only when
        /// both are non-null; otherwise the previous values stay. The language must be non-null
        /// because it is lowercased: "CS" or "cs" loads the "cs" defaults, and any other language,
        /// for example "en", loads the "de" defaults. LanguageHelper.Init runs only after the
        /// language has been set. A proxy is applied only if proxyurl is present.
        /// </summary>
        private void ReloadAppSettings(EventHandlingObject obj)
        {
            WhitelistGlobal.ResetWhiteList();

            // A (string) cast on a missing JSON value gives null rather than throwing, so null
            // passwords are passed on as they are.
            SecureContainer.setUserAndMasterPassword((string)obj.keyValues["userpassword"], (string)obj.keyValues["masterpassword"]);


            if ((string)obj.keyValues["proxyUsername"] != null && (string)obj.keyValues["proxyPassword"] != null)
            {
                Global.proxyUsername = (string)obj.keyValues["proxyUsername"];
                Global.proxyPassword = (string)obj.keyValues["proxyPassword"];
            }




            SecureContainer.set_up((string)obj.keyValues["username"], (string)obj.keyValues["userpassword"]);

            LanguageHelper.language = (string)obj.keyValues["language"];
            if (LanguageHelper.language.ToLower().Equals("cs"))
            {
                // The "file:\" prefix, if any, is stripped from the base directory before it is
                // used as the location of the default lists.
                WhitelistGlobal.loadDefault(AppDomain.CurrentDomain.BaseDirectory.Replace("file:\\", ""), "cs");
            }
            else
            {
                WhitelistGlobal.loadDefault(AppDomain.CurrentDomain.BaseDirectory.Replace("file:\\", ""), "de");
            }
            LanguageHelper.Init();

            Global.allowUnsecureCertificate = (bool)obj.keyValues["allowUnsecureCertificate"];
            Global.defaultSearchEngineUrl = (string)obj.keyValues["defaultSearchEngineUrl"];
            Global.useSearchEngineOn404 = (bool)obj.keyValues["useSearchEngineOn404"];
            Global.createNewTabOnLinkOpen = (bool)obj.keyValues["createNewTabOnLinkOpen"];
            Global.ranomizeUserAgent = (bool)obj.keyValues["randomizeUserAgent"];
            Global.defaultDownloadLocation = (string)obj.keyValues["defaultDownloadLocation"];
            Global.defaultUrl = (string)obj.keyValues["defaultUrl"];
            Global.startupPageUrl = (string)obj.keyValues["startupPageUrl"];
            Global.alwaysAskForDownloadLocation = (bool)obj.keyValues["alwaysAskForDownloadLocation"];
            Global.blockPopUps = (bool)obj.keyValues["blockPopUps"];
            Global.createTabInsteadOfPopups = (bool)obj.keyValues["createTabInsteadOfPopups"];
            Global.useConnectionTimeout = (bool)obj.keyValues["useconnectiontimeout"];
            Global.enableFlash = (bool)obj.keyValues["enableflash"];
            Global.isChipVersion = (bool)obj.keyValues["ischip"];

            if (obj.keyValues.ContainsKey("proxyurl"))
            {
                setProxy(obj);
            }
        }


        /// <summary>
        /// Returns without doing anything for a blank channel or on a second call. It registers the
        /// listener for the channel, attaches the download events and starts the handler thread
        /// last; messages that arrive before the thread starts stay queued and the event stays set,
        /// so the thread processes them right away. The thread is a background thread, so it does
        /// not keep the process alive.
        /// </summary>
        public void Init(string channel, bool useJSON = true)
        {
            if (string.IsNullOrWhiteSpace(channel) || this.initialized)
            {
                return;
            }
            this.JSON = useJSON;
            this.initialized = true;

            this.usedchannel = channel;
            this.listener = client.Listeners.GetListenerForMode(XDTransportMode.HighPerformanceUI);
            this.listener.RegisterChannel(usedchannel);
            if (this.listener != null)
            {
                this.listener.MessageReceived += new XDMessaging.Entities.Listeners.XDMessageHandler(this.Listener_MessageReceived);
            }

            //event handling
            BrowserDownloadHandler.Alarm += BrowserDownloadHandler_Alarm;
            BrowserDownloadHandler.DownloadAdded += BrowserDownloadHandler_DownloadAdded;
            BrowserDownloadHandler.DownloadDeleted += BrowserDownloadHandler_DownloadDeleted;

            this.messageThread = new Thread(new ThreadStart(MessageHandlerThread));
            this.messageThread.Name = "Intercommunication MessageHandler";
            this.messageThread.IsBackground = true;
            this.messageThread.Start();

        }


        /// <summary>
        /// The three download handlers cast the event argument to SecureDownload and forward it
        /// under a distinct event type; any other argument type throws InvalidCastException.
        /// </summary>
        private void BrowserDownloadHandler_DownloadDeleted(object sender, object e)
        {
            SecureDownload sd = (SecureDownload)e;
            getInstance().sendDownloadStates(sd, EventHandlingObject.EventType.downloaddeleted);
        }

        private void BrowserDownloadHandler_DownloadAdded(object sender, object e)
        {
            SecureDownload sd = (SecureDownload)e;
            getInstance().sendDownloadStates(sd, EventHandlingObject.EventType.downloadadded);
        }

        private void BrowserDownloadHandler_Alarm(object sender, object e)
        {
            SecureDownload sd = (SecureDownload)e;
            getInstance().sendDownloadStates(sd, EventHandlingObject.EventType.downloadalaram);
        }

        /// <summary>
        /// The tab id is the Base64 of a SHA-512 hash of a new GUID, so it does not collide with
        /// existing ids. The tab is created locally before the host is notified, and sendAddTab
        /// Base64-encodes that id once more for transport. Returns null only if addTab found the id
        /// already in use.
        /// </summary>
        public ChromiumWebBrowser createTabAndSendItToWPF(string url, WebBrowserWrapper.BrowserType type, bool selected, ChromiumWebBrowser browserToUse = null)
        {
            string id = Helper.GetBase64(Helper.Sha512(Guid.NewGuid().ToString()));
            ChromiumWebBrowser browser = getInstance().addTab(url, type, id, selected, browserToUse);
            getInstance().sendAddTab(id, url, selected, type);
            return browser;
        }


        /// <summary>
        /// Does nothing and returns null when tabId is already registered. For a selected tab the
        /// panel is cleared and the window brought to front before the wrapper is built, then the
        /// new browser is put into the panel, selected and brought to front again. newinstance,
        /// when given, is handed to the wrapper as an existing browser.
        /// </summary>
        public ChromiumWebBrowser addTab(string url, WebBrowserWrapper.BrowserType type, string tabId, bool selected, ChromiumWebBrowser newinstance = null)
        {
            lock (concurrentLock)
            {
                WebBrowserWrapper browserWrapper = null;
                if (!BrowserWrapperHandling.browserContains(tabId))
                {
                    if (selected)
                    {
                        Program.mainForm.removePancelControl();
                        bringtToFront();
                    }

                    browserWrapper = new WebBrowserWrapper(url, type, tabId, newinstance);
                    BrowserWrapperHandling.addBrowser(tabId, browserWrapper, false);
                    if (selected)
                    {
                        Program.mainForm.setPanelControl(browserWrapper.getBrowser());
                        BrowserWrapperHandling.setSelectedBrowser(browserWrapper);
                        bringtToFront();
                    }
                }


                return browserWrapper != null ? browserWrapper.getBrowser() : null;
            }
        }

        /// <summary>
        /// Skipped after shutdown or before Init. The host is told first, then the local wrapper is
        /// closed, both under the lock. The outgoing key is "tabId".
        /// </summary>
        public void sendCloseTabToWPFandCloseTab(string tabId)
        {
            if (!this.initialized || !this.running)
            {
                return;
            }
            lock (concurrentLock)
            {
                EventHandlingObject eho;

                eho = new EventHandlingObject(EventHandlingObject.EventType.closetab);
                eho.keyValues.Add("tabId", tabId);


                SendMessage(ChannelWPF, eho);
                closeTab(tabId);
            }
        }
        /// <summary>
        /// An unknown id is a no-op. The wrapper is removed from the registry before its browser is
        /// disposed.
        /// </summary>
        public void closeTab(string tabId)
        {
            lock (concurrentLock)
            {
                WebBrowserWrapper browserWrapper = BrowserWrapperHandling.getBrowser(tabId);

                if (browserWrapper != null)
                {
                    BrowserWrapperHandling.removeBrowser(tabId);
                    browserWrapper.getBrowser().Dispose();
                }
            }
        }

        /// <summary>
        /// The selection is read outside the lock; closeTab then takes the lock and again ignores
        /// an id that has already gone.
        /// </summary>
        public void closeCurrentTab()
        {
            WebBrowserWrapper browserWrapper = BrowserWrapperHandling.getSelectedBrowser();
            if (browserWrapper != null)
            {
                closeTab(browserWrapper.id);
            }
        }

        /// <summary>
        /// Invoke blocks until every bringToFront handler has run on the form's thread.
        /// </summary>
        public void bringtToFront()
        {
            if (Program.mainForm.InvokeRequired)
            {
                Program.mainForm.Invoke(new Action(() =>
                {
                    bringToFront?.Invoke(null, null);
                }));
            }
            else
            {
                bringToFront?.Invoke(null, null);
            }

        }

        public void bringtToBack()
        {
            if (Program.mainForm.InvokeRequired)
            {
                Program.mainForm.Invoke(new Action(() =>
                {
                    bringToBack?.Invoke(null, null);
                }));
            }
            else
            {
                bringToBack?.Invoke(null, null);
            }
        }
        /// <summary>
        /// A null or unknown id, or a browser that is already disposed, leaves the current tab
        /// unchanged. Any exception while showing the browser is swallowed, and the selection is
        /// not updated in that case because setSelectedBrowser comes after the failing step.
        /// </summary>
        public void setTab(string id)
        {
            lock (concurrentLock)
            {
                WebBrowserWrapper browserWrapper = BrowserWrapperHandling.getBrowser(id);

                if (id != null && browserWrapper != null)
                {
                    ChromiumWebBrowser browser = browserWrapper.getBrowser();
                    if (browser != null && !browser.IsDisposed)
                    {
                        try
                        {

                            Program.mainForm.setPanelControl(browser);
                            if (Program.mainForm.InvokeRequired)
                            {
                                Program.mainForm.Invoke(new Action(() =>
                                {
                                    Program.mainForm.Visible = true;
                                }));

                            }
                            else
                            {
                                Program.mainForm.Visible = true;
                            }
                            BrowserWrapperHandling.setSelectedBrowser(browserWrapper);


                            bringtToFront();

                        }
                        catch (Exception)
                        {
                            return;
                        }
                    }
                }
            }


        }
        /// <summary>
        /// Runs on the listener's thread and does no dispatch itself; it only queues the message
        /// and wakes the handler thread. Blank text, a null deserialization result, or a call after
        /// running was cleared drop the message.
        /// </summary>
        private void Listener_MessageReceived(object sender, XDMessageEventArgs e)
        {
            if (e.DataGram.Channel == this.usedchannel)
            {
                string message = e.DataGram.Message;
                if (!string.IsNullOrWhiteSpace(message) && this.JSON)
                {
                    EventHandlingObject result = JsonConvert.DeserializeObject<EventHandlingObject>(message);

                    if (result != null && this.running)
                    {

                        ehoList.Enqueue(result);
                        this.messageThreadEvent.Set();
                    }
                }

            }
        }



        /// <summary>
        /// Every send path ends here or in one of the siblings below, each checking initialized and
        /// running before touching the broadcaster.
        /// </summary>
        public void SendMessage(string channel, EventHandlingObject eho)
        {
            if (this.initialized && this.running)
            {
                string message = JsonConvert.SerializeObject(eho);
                this.broadcaster.SendToChannel(channel, message);
            }
        }
        /// <summary>
        /// Convenience overload that sends a message holding a single key/value pair.
        /// </summary>
        public void SendMessage(string channel, EventHandlingObject.EventType type, string key, string value)
        {
            if (this.initialized && this.running)
            {
                EventHandlingObject eho = new EventHandlingObject(type);
                eho.keyValues.Add(key, value);
                SendMessage(channel, eho);
            }
        }

        /// <summary>
        /// Sends an event that carries no key/value pairs.
        /// </summary>
        public void SendTypeMessage(string channel, EventHandlingObject.EventType type)
        {
            if (this.initialized && this.running)
            {
                EventHandlingObject eho = new EventHandlingObject(type);
                string message = JsonConvert.SerializeObject(eho);
                broadcaster.SendToChannel(channel, message);
            }
        }

        private void SendMessage(string channel, string message)
        {
            if (this.initialized && this.running)
            {
                broadcaster.SendToChannel(channel, message);
            }
        }

        /// <summary>
        /// Unlike the other notifications, these values are sent as they are, without Base64
        /// encoding.
        /// </summary>
        public void sendWhiteListAndFavorite(string domain, string url, string title, bool isPossibleMalware)
        {
            if (this.initialized && this.running)
            {
                EventHandlingObject eho = new EventHandlingObject(EventHandlingObject.EventType.whiteListAndFavorite);
                eho.keyValues.Add("domain", domain);
                eho.keyValues.Add("url", url);
                eho.keyValues.Add("title", title);
                eho.keyValues.Add("possibleMalware", isPossibleMalware);

                SendMessage(ChannelWPF, eho);
            }
        }


        /// <summary>
        /// Address and id are Base64 of their UTF-8 bytes, while time goes out as a plain number.
        /// </summary>
        public void sendAddressUrlChanged(string address, string id, int sleeptime)
        {
            if (this.initialized && this.running)
            {
                EventHandlingObject eho = new EventHandlingObject(EventHandlingObject.EventType.addressUrlChanged);
                eho.keyValues.Add("address", getEncodedString(address));
                eho.keyValues.Add("time", sleeptime);
                eho.keyValues.Add("id", getEncodedString(id));


                SendMessage(ChannelWPF, eho);
            }
        }

        public void sendLoadingState(bool loadingState, string id)
        {
            if (this.initialized && this.running)
            {
                EventHandlingObject eho = new EventHandlingObject(EventHandlingObject.EventType.loadingstate);
                eho.keyValues.Add("loadingState", loadingState);
                eho.keyValues.Add("id", getEncodedString(id));
                SendMessage(ChannelWPF, eho);
            }
        }

        /// <summary>
        /// Text becomes UTF-8 bytes and then Base64, so any characters survive the JSON transport;
        /// a null string makes GetBytes throw.
        /// </summary>
        private string getEncodedString(string str)
        {
            return Helper.GetBase64(System.Text.Encoding.UTF8.GetBytes(str));
        }

        public void sendTabTextChanged(string title, string id, int sleeptime)
        {
            if (this.initialized && this.running)
            {
                EventHandlingObject eho = new EventHandlingObject(EventHandlingObject.EventType.tabTextChanged);
                eho.keyValues.Add("title", getEncodedString(title));
                eho.keyValues.Add("time", sleeptime);
                eho.keyValues.Add("id", getEncodedString(id));
                SendMessage(ChannelWPF, eho);
            }
        }

        public void sendMessageBox(string titleTag, string textTag)
        {
            if (this.initialized && this.running)
            {
                EventHandlingObject eho = new EventHandlingObject(EventHandlingObject.EventType.messageBox);
                eho.keyValues.Add("titletag", getEncodedString(titleTag));
                eho.keyValues.Add("texttag", getEncodedString(textTag));

                SendMessage(ChannelWPF, eho);
            }
        }

        /// <summary>
        /// The SecureDownload is serialized by Newtonsoft as a nested JSON object.
        /// </summary>
        public void sendDownloadStates(SecureDownload sd, EventHandlingObject.EventType type)
        {
            if (this.initialized && this.running)
            {
                EventHandlingObject eho2 = new EventHandlingObject(type);


                eho2.keyValues.Add("secureDownload", sd);

                SendMessage(ChannelWPF, eho2);
            }
        }

        public void sendSetFullScreen(bool fullscreen)
        {
            if (this.initialized && this.running)
            {
                EventHandlingObject eho2 = new EventHandlingObject(EventHandlingObject.EventType.setFullScreen);
                eho2.keyValues.Add("fullscreen", fullscreen);
                getInstance().SendMessage(ChannelWPF, eho2);
            }
        }

        /// <summary>
        /// type is sent as the enum member name, "web" or "quota", the same strings the newtab
        /// handler compares against.
        /// </summary>
        public void sendAddTab(string id, string linkUrl, bool select, WebBrowserWrapper.BrowserType type)
        {
            if (this.initialized && this.running)
            {
                EventHandlingObject eho2 = new EventHandlingObject(EventHandlingObject.EventType.newtab);
                eho2.keyValues.Add("id", getEncodedString(id));
                eho2.keyValues.Add("url", getEncodedString(linkUrl));
                eho2.keyValues.Add("type", type.ToString());
                eho2.keyValues.Add("select", select);
                getInstance().SendMessage(ChannelWPF, eho2);
            }
        }

        /// <summary>
        /// Carries only width and height, as floats; no position is sent.
        /// </summary>
        public void sendSetCoordinates(float width, float height)
        {
            if (this.initialized && this.running)
            {
                EventHandlingObject eho = new EventHandlingObject(EventHandlingObject.EventType.setcoordinates);
                eho.keyValues.Add("w", width);
                eho.keyValues.Add("h", height);
                getInstance().SendMessage(ChannelWPF, eho);
            }
        }

        /// <summary>
        /// Has no gate of its own; SendMessage drops the message before Init or after shutdown.
        /// </summary>
        public void sendBringToFront()
        {
            EventHandlingObject eho = new EventHandlingObject(EventHandlingObject.EventType.bringtofront);
            getInstance().SendMessage(ChannelWPF, eho);
        }

        public void sendBringToBack()
        {
            // Same as sendBringToFront, but sends the bringtoback event type.
            EventHandlingObject eho = new EventHandlingObject(EventHandlingObject.EventType.bringtoback);
            getInstance().SendMessage(ChannelWPF, eho);
        }
    }
}
