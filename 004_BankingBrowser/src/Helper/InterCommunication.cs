using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Windows;
using BankingBrowser.View.Controls.CloasableTab;
using BankingBrowser.View.Windows;
using BankingBrowser.ViewModel.ViewModels;
using LanleTor.BaseObjects;
using LanleTor.CommunicationHandling;
using LanleTor.Downloads;
using LanleTor.Favorites;
using LanleTor.SecureHandling;
using Newtonsoft.Json;
using XDMessaging;

namespace BankingBrowser.Helper {
    /// <summary>
    /// The program's side of the messages with BrowserSubProcess (see its InterCommunication): listens
    /// on ChannelWPF, sends to ChannelFORMS. Received messages are queued and handled on one thread;
    /// whatever touches the views runs on the dispatcher.
    /// </summary>
    public class InterCommunication {
        public static readonly string ChannelWPF = "1c1010ff62db8a3fda4c75beef11f654f85a38267f650ef3449c1516d1a6659d";
        public static readonly string ChannelFORMS = "531d86cb3eec24c5a03b604e289069d48ce9ba93f63f19f805480bc1a5d63d9a";
        private IXDBroadcaster broadcaster;
        private XDMessagingClient client;
        private bool running = true;
        private IXDListener listener;
        private string usedchannel;

        public bool initialized = false;
        public bool JSON = true;
        private Thread messageThread;
        private ConcurrentQueue<EventHandlingObject> ehoList = new ConcurrentQueue<EventHandlingObject>();
        private ManualResetEvent messageThreadEvent = new ManualResetEvent(true);

        public static event EventHandler<object> DownloadAlarm;
        public static event EventHandler<object> DownloadAdded;
        public static event EventHandler<object> DownloadDeleted;

        private InterCommunication() {
            client = new XDMessagingClient();
            broadcaster = client.Broadcasters.GetBroadcasterForMode(XDTransportMode.HighPerformanceUI);
        }

        private static InterCommunication _I = new InterCommunication();

        public static InterCommunication GetInstance() {
            return _I;
        }

        public void Init(string channel, bool useJSON = true) {
            if(string.IsNullOrWhiteSpace(channel) || this.initialized) {
                return;
            }
            this.JSON = useJSON;
            this.initialized = true;
            this.usedchannel = channel;
            this.listener = client.Listeners.GetListenerForMode(XDTransportMode.HighPerformanceUI);
            this.listener.RegisterChannel(usedchannel);
            this.listener.MessageReceived += this.Listener_MessageReceived;
            NewDownloadWindow.formClicked += NewDownloadWindow_formClicked;

            this.messageThread = new Thread(new ThreadStart(MessageHandlerThread));
            this.messageThread.Name = "Intercommunication MessageHandler";
            this.messageThread.IsBackground = true;
            this.messageThread.Start();
        }

        /// <summary>
        /// Leaves initialized false, so a second call (the error path and OnExit) does nothing.
        /// </summary>
        public void Dispose() {
            this.running = false;
            if(this.initialized) {
                this.initialized = false;
                this.listener.UnRegisterChannel(usedchannel);
                this.listener.MessageReceived -= this.Listener_MessageReceived;
                this.listener.Dispose();
                NewDownloadWindow.formClicked -= NewDownloadWindow_formClicked;
                this.messageThreadEvent.Set();
            }
        }

        private void Listener_MessageReceived(object sender, XDMessageEventArgs e) {
            if(e.DataGram.Channel == this.usedchannel && this.JSON && !string.IsNullOrWhiteSpace(e.DataGram.Message)) {
                EventHandlingObject result = JsonConvert.DeserializeObject<EventHandlingObject>(e.DataGram.Message);
                if(result != null && this.running) {
                    ehoList.Enqueue(result);
                    this.messageThreadEvent.Set();
                }
            }
        }

        public void MessageHandlerThread() {
            while(this.running) {
                if(this.ehoList.Count == 0) {
                    this.messageThreadEvent.WaitOne();
                    this.messageThreadEvent.Reset();
                }
                if(!this.running) {
                    break;
                }
                EventHandlingObject result = null;
                if(this.ehoList.TryDequeue(out result)) {
                    try {
                        HandleMessage(result);
                    }
                    catch(Exception ex) {
                        App.Log.Error("Error on handling message " + result.eventType + ":", ex);
                    }
                }
            }
        }

        private void HandleMessage(EventHandlingObject result) {
            Dictionary<string, object> kv = result.keyValues;
            switch(result.eventType) {
                case EventHandlingObject.EventType.getFormsHandle:
                    bool first = BaseGlobal.formsWindowHandle == IntPtr.Zero;
                    BaseGlobal.formsWindowHandle = new IntPtr(long.Parse(kv["handle"].ToString()));
                    if(first) {
                        SendInitData();
                        MainWindow.thisInstance?.updateForms();
                    }
                    break;
                case EventHandlingObject.EventType.bringtofront:
                    MainViewModel.thisInstance.ShowCommand.Execute(null);
                    break;
                case EventHandlingObject.EventType.newtab:
                    string url = decode(kv["url"]);
                    OnUI(() => MainViewModel.thisInstance.AddItem(url, ClosableTab.menuType.none, url, true, true, decode(kv["id"]), (bool)kv["select"]));
                    break;
                case EventHandlingObject.EventType.closetab:
                    OnUI(() => {
                        ClosableTab tab = MainViewModel.thisInstance.getTabById(kv["tabId"].ToString());
                        if(tab != null) {
                            MainViewModel.thisInstance.CloseTab(tab, false);
                        }
                    });
                    break;
                case EventHandlingObject.EventType.addressUrlChanged:
                    OnTab(kv, tab => {
                        tab.url = decode(kv["address"]);
                        MainViewModel.thisInstance.getMenuBar(tab).UrlText = tab.url;
                    });
                    break;
                case EventHandlingObject.EventType.tabTextChanged:
                    OnTab(kv, tab => tab.TabText = decode(kv["title"]));
                    break;
                case EventHandlingObject.EventType.loadingstate:
                    OnTab(kv, tab => MainViewModel.thisInstance.getMenuBar(tab).showReloadButton(!(bool)kv["loadingState"], tab));
                    break;
                case EventHandlingObject.EventType.whiteListAndFavorite:
                    string title = (string)kv["title"], link = (string)kv["url"], domain = (string)kv["domain"];
                    bool possibleMalware = (bool)kv["possibleMalware"];
                    OnUI(() => {
                        App.Settings.whiteList.Add(new BankingBrowser.View.Controls.WhiteListEntry(title, link, possibleMalware, domain));
                        FavoritesManager.AddFavorite(new Favorite(title, link, possibleMalware, domain), true);
                        App.SaveSettings();
                        if(MainViewModel.thisInstance.SelectedItem != null) {
                            MainViewModel.thisInstance.getMenuBar(MainViewModel.thisInstance.SelectedItem).setFavoritesBlinkAnimation(true);
                        }
                        TabView.thisInstance?.setFavoriteBox(0);
                    });
                    break;
                case EventHandlingObject.EventType.messageBox:
                    OnUI(() => new BankingBrowser.View.Controls.MessageBox(L.G(decode(kv["titletag"])), L.G(decode(kv["texttag"]))));
                    break;
                case EventHandlingObject.EventType.setFullScreen:
                    OnUI(() => MainWindow.thisInstance.setFullScreen((bool)kv["fullscreen"]));
                    break;
                case EventHandlingObject.EventType.downloadadded:
                    SecureDownload added = JsonConvert.DeserializeObject<SecureDownload>(kv["secureDownload"].ToString());
                    Global.secureDownloads.AddDownload(added);
                    DownloadAdded?.Invoke(this, added);
                    OnUI(() => {
                        if(MainViewModel.thisInstance.SelectedItem != null) {
                            MainViewModel.thisInstance.getMenuBar(MainViewModel.thisInstance.SelectedItem).setDownloadBlinkAnimation(true);
                        }
                        if(App.Settings.popupDownloadWindowOnNewDownload && MainWindow.thisInstance != null) {
                            new NewDownloadWindow(added.name, MainWindow.thisInstance.Left + MainWindow.thisInstance.ActualWidth,
                                MainWindow.thisInstance.Top + MainWindow.thisInstance.ActualHeight).Show();
                        }
                    });
                    break;
                case EventHandlingObject.EventType.downloadalaram:
                    SecureDownload changed = JsonConvert.DeserializeObject<SecureDownload>(kv["secureDownload"].ToString());
                    Global.secureDownloads.SetDownload(changed);
                    DownloadAlarm?.Invoke(this, changed);
                    break;
                case EventHandlingObject.EventType.downloaddeleted:
                    DownloadDeleted?.Invoke(this, null);
                    break;
            }
        }

        /// <summary>
        /// A click on the new-download popup opens the downloads overview.
        /// </summary>
        private void NewDownloadWindow_formClicked(object sender, object e) {
            if(MainViewModel.thisInstance.SelectedItem != null) {
                MainViewModel.thisInstance.getMenuBar(MainViewModel.thisInstance.SelectedItem).showOrHideDownloadOverview(true);
            }
        }

        private static void OnUI(Action action) {
            Application.Current.Dispatcher.Invoke(action);
        }

        /// <summary>
        /// Runs the action for the tab whose id the message names, if it is still open.
        /// </summary>
        private static void OnTab(Dictionary<string, object> kv, Action<ClosableTab> action) {
            OnUI(() => {
                ClosableTab tab = MainViewModel.thisInstance.getTabById(decode(kv["id"]));
                if(tab != null) {
                    action(tab);
                }
            });
        }

        /// <summary>
        /// BrowserSubProcess sends ids, urls, titles and tags as Base64 of UTF-8.
        /// </summary>
        private static string decode(object value) {
            return Encoding.UTF8.GetString(Convert.FromBase64String(value.ToString()));
        }

        public void SendMessage(string channel, EventHandlingObject eho) {
            if(this.initialized && this.running) {
                this.broadcaster.SendToChannel(channel, JsonConvert.SerializeObject(eho));
            }
        }

        public void SendMessage(string channel, EventHandlingObject.EventType type) {
            SendMessage(channel, new EventHandlingObject(type));
        }

        /// <summary>
        /// BrowserSubProcess reads a url back from the system code page into UTF-8, so it is
        /// handed over the other way round.
        /// </summary>
        public static string ToFormsUrl(string url) {
            return Encoding.Default.GetString(Encoding.UTF8.GetBytes(url ?? ""));
        }

        public void SendMessageLoadUrl(string url) {
            EventHandlingObject eho = new EventHandlingObject(EventHandlingObject.EventType.load);
            eho.keyValues.Add("url", ToFormsUrl(url));
            SendMessage(ChannelFORMS, eho);
        }

        public void SendBankingModeState(bool on) {
            EventHandlingObject eho = new EventHandlingObject(EventHandlingObject.EventType.setBankingMode);
            eho.keyValues.Add("bankingmode", on);
            SendMessage(ChannelFORMS, eho);
        }

        public void SendMessagePrint() {
            SendMessage(ChannelFORMS, EventHandlingObject.EventType.print);
        }

        public void SendMessageClose() {
            SendMessage(ChannelFORMS, EventHandlingObject.EventType.closeProgram);
        }

        /// <summary>
        /// BrowserSubProcess goes back to its default list and then adds the user's entries.
        /// </summary>
        public void SendWhiteList() {
            SendMessage(ChannelFORMS, EventHandlingObject.EventType.resetWhiteList);
            List<string> urls = new List<string>();
            foreach(BankingBrowser.View.Controls.WhiteListEntry wle in App.Settings.whiteList) {
                urls.Add(wle._url);
            }
            EventHandlingObject eho = new EventHandlingObject(EventHandlingObject.EventType.whitelist);
            eho.keyValues.Add("whitelist", urls);
            SendMessage(ChannelFORMS, eho);
        }

        /// <summary>
        /// The user's passwords go as their stored ciphertexts, empty before the user has signed in;
        /// the whitelist follows, since BrowserSubProcess resets it here.
        /// </summary>
        public void SendInitData() {
            AppSettings s = App.Settings;
            EventHandlingObject eho = new EventHandlingObject(EventHandlingObject.EventType.initdata);
            eho.keyValues.Add("masterpassword", s.masterPassword ?? "");
            eho.keyValues.Add("userpassword", SecureContainer.HasUserPassword()
                ? Rijndael.Encrypt(SecureContainer.GetUserPassword().ToString(), SecureContainer.GetSalt(), SecureContainer.GetSalt()) : "");
            eho.keyValues.Add("username", s.username ?? "");
            eho.keyValues.Add("proxyUsername", BaseGlobal.proxyUsername);
            eho.keyValues.Add("proxyPassword", BaseGlobal.proxyPassword);
            eho.keyValues.Add("language", s.Language);
            eho.keyValues.Add("ischip", Properties.Settings.Default.IsChipVersion);
            AddSettings(eho);
            if(s.saveLastProxy && s.currentusedProxy != null) {
                eho.keyValues.Add("proxyurl", s.currentusedProxy.dnsName);
                eho.keyValues.Add("serialid", s.currentusedProxy.serialId);
                eho.keyValues.Add("id", s.currentusedProxy.id);
                eho.keyValues.Add("country", s.currentusedProxy.country);
            }
            SendMessage(ChannelFORMS, eho);
            SendWhiteList();
        }

        public void SendSettingsChanged() {
            EventHandlingObject eho = new EventHandlingObject(EventHandlingObject.EventType.SETTINGSCHANGED);
            AddSettings(eho);
            SendMessage(ChannelFORMS, eho);
        }

        private static void AddSettings(EventHandlingObject eho) {
            AppSettings s = App.Settings;
            eho.keyValues.Add("allowUnsecureCertificate", s.allowUnsecureCertificate);
            eho.keyValues.Add("defaultSearchEngineUrl", s.defaultSearchEngineUrl);
            eho.keyValues.Add("useSearchEngineOn404", s.useSearchEngineOn404);
            eho.keyValues.Add("createNewTabOnLinkOpen", s.createNewTabOnLinkOpen);
            eho.keyValues.Add("randomizeUserAgent", s.randomizeUserAgent);
            eho.keyValues.Add("defaultDownloadLocation", s.defaultDownloadLocation);
            eho.keyValues.Add("defaultUrl", s.defaultURL);
            eho.keyValues.Add("startupPageUrl", s.startupPageUrl);
            eho.keyValues.Add("alwaysAskForDownloadLocation", s.alwaysAskForDownloadLocation);
            eho.keyValues.Add("blockPopUps", s.blockPopUps);
            eho.keyValues.Add("createTabInsteadOfPopups", s.createTabInsteadOfPopups);
            eho.keyValues.Add("useconnectiontimeout", s.useConnectionTimeout);
            eho.keyValues.Add("enableflash", s.enableFlash);
        }
    }
}
