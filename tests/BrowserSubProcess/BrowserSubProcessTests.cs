using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BrowserSubProcess;
using BrowserSubProcess.EventHandler;
using BrowserSubProcess.SecureHandling;
using CefSharp;
using LanleTor;
using LanleTor.CommunicationHandling;
using Newtonsoft.Json;
using Xunit;
using XDMessaging;
using Type = LanleTor.CommunicationHandling.EventHandlingObject.EventType;

namespace Tests.BrowserSubProcess
{
    /// <summary>
    /// BrowserSubProcess as Program starts it (form, Cef, listener on ChannelFORMS), driven the way
    /// BankingBrowser drives it, with a loopback web server for the pages.
    /// </summary>
    public class SubProcessFixture : IDisposable
    {
        public readonly string Site, Unknown, DownloadDir = Path.Combine(Path.GetTempPath(), "bsp-dl-" + Guid.NewGuid().ToString("N"));
        readonly HttpListener server = new HttpListener();
        readonly IXDBroadcaster broadcaster;
        readonly IXDListener listener;
        readonly List<EventHandlingObject> received = new List<EventHandlingObject>();
        public readonly Dictionary<string, object> Settings;

        public SubProcessFixture()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Site = "http://127.0.0.1:" + port + "/";
            Unknown = "http://127.0.0.2:" + port + "/";
            server.Prefixes.Add(Site);
            server.Prefixes.Add(Unknown);
            server.Start();
            new Thread(Serve) { IsBackground = true }.Start();

            var client = new XDMessagingClient();
            broadcaster = client.Broadcasters.GetBroadcasterForMode(XDTransportMode.HighPerformanceUI);
            listener = client.Listeners.GetListenerForMode(XDTransportMode.HighPerformanceUI);
            listener.RegisterChannel(InterCommunication.ChannelWPF);
            listener.MessageReceived += (s, e) => { lock (received) received.Add(JsonConvert.DeserializeObject<EventHandlingObject>(e.DataGram.Message)); };

            var ready = new ManualResetEvent(false);
            var ui = new Thread(() =>
            {
                Program.Start(false);
                Program.mainForm.Shown += (s, e) => ready.Set();
                Application.Run(Program.mainForm);
            }) { IsBackground = true };
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            ready.WaitOne(20000);

            Directory.CreateDirectory(DownloadDir);
            Settings = new Dictionary<string, object>
            {
                { "masterpassword", "" }, { "userpassword", "" }, { "username", "u" }, { "proxyUsername", null }, { "proxyPassword", null },
                { "language", "en" }, { "allowUnsecureCertificate", false }, { "defaultSearchEngineUrl", Site + "search?q=###" },
                { "useSearchEngineOn404", false }, { "createNewTabOnLinkOpen", true }, { "randomizeUserAgent", false },
                { "defaultDownloadLocation", DownloadDir }, { "defaultUrl", Site }, { "startupPageUrl", Site },
                { "alwaysAskForDownloadLocation", false }, { "blockPopUps", false }, { "createTabInsteadOfPopups", true },
                { "useconnectiontimeout", false }, { "enableflash", false }, { "ischip", false }
            };
            Send(Type.initdata, Settings);
            Send(Type.setcoordinates, new Dictionary<string, object> { { "x", 0 }, { "y", 0 }, { "w", 640 }, { "h", 480 } });
        }

        void Serve()
        {
            while (server.IsListening)
            {
                HttpListenerContext c;
                try { c = server.GetContext(); } catch (Exception) { return; }
                string path = c.Request.Url.AbsolutePath;
                byte[] body = Encoding.UTF8.GetBytes("<html><head><title>Title of " + path + "</title></head></html>");
                if (path == "/file.bin")
                {
                    c.Response.AddHeader("Content-Disposition", "attachment; filename=\"file.bin\"");
                    body = new byte[150000];
                }
                if (path == "/broken")
                {
                    c.Response.StatusCode = 500;
                }
                c.Response.ContentType = "text/html";
                c.Response.OutputStream.Write(body, 0, body.Length);
                c.Response.Close();
            }
        }

        public void Send(Type type, Dictionary<string, object> values = null)
        {
            broadcaster.SendToChannel(InterCommunication.ChannelFORMS, JsonConvert.SerializeObject(new EventHandlingObject(type, values ?? new Dictionary<string, object>())));
        }

        public int Mark { get { lock (received) return received.Count; } }

        /// <summary>
        /// The first message of that type after mark that the condition takes, or null after tries * 50 ms.
        /// </summary>
        public EventHandlingObject Expect(int mark, Type type, Func<EventHandlingObject, bool> condition = null, int tries = 300)
        {
            for (int i = 0; i < tries; i++)
            {
                lock (received)
                {
                    EventHandlingObject found = received.Skip(mark).FirstOrDefault(x => x.eventType == type && (condition == null || condition(x)));
                    if (found != null) return found;
                }
                Thread.Sleep(50);
            }
            return null;
        }

        public static string Decode(object value) => Encoding.UTF8.GetString(Convert.FromBase64String(value.ToString()));

        public void Dispose()
        {
            listener.Dispose();
            server.Close();
        }
    }

    [Collection("LanleTor statics")]
    public class BrowserSubProcessTests : IClassFixture<SubProcessFixture>
    {
        readonly SubProcessFixture p;

        public BrowserSubProcessTests(SubProcessFixture fixture)
        {
            p = fixture;
        }

        WebBrowserWrapper NewTab(string id, string url, bool banking)
        {
            p.Send(Type.setBankingMode, new Dictionary<string, object> { { "bankingmode", banking } });
            int mark = p.Mark;
            p.Send(Type.newtab, new Dictionary<string, object> { { "type", "web" }, { "url", url }, { "tabid", id }, { "select", true } });
            Assert.NotNull(p.Expect(mark, Type.loadingstate, x => !(bool)x.keyValues["loadingState"] && SubProcessFixture.Decode(x.keyValues["id"]) == id));
            return BrowserWrapperHandling.getBrowser(id);
        }

        bool Load(string url, Type type, Func<EventHandlingObject, bool> condition)
        {
            int mark = p.Mark;
            p.Send(Type.load, new Dictionary<string, object> { { "url", url } });
            return p.Expect(mark, type, condition) != null;
        }

        [Fact]
        public void HandleRequestIsAnsweredOnChannelWpf()
        {
            int mark = p.Mark;
            p.Send(Type.getFormsHandle);
            EventHandlingObject answer = p.Expect(mark, Type.getFormsHandle);
            Assert.NotNull(answer);
            Assert.Equal(CefMainFrm.thisHandle.ToInt64().ToString(), answer.keyValues["handle"]);
        }

        [Fact]
        public void NavigationReportsAddressTitleAndLoadingState()
        {
            NewTab("nav", p.Site + "first", false);
            int mark = p.Mark;
            p.Send(Type.load, new Dictionary<string, object> { { "url", p.Site + "second" } });
            Assert.NotNull(p.Expect(mark, Type.addressUrlChanged, x => SubProcessFixture.Decode(x.keyValues["address"]) == p.Site + "second" && SubProcessFixture.Decode(x.keyValues["id"]) == "nav"));
            Assert.NotNull(p.Expect(mark, Type.tabTextChanged, x => SubProcessFixture.Decode(x.keyValues["title"]) == "Title of /second"));
            Assert.NotNull(p.Expect(mark, Type.loadingstate, x => !(bool)x.keyValues["loadingState"]));

            mark = p.Mark;
            p.Send(Type.back);
            Assert.NotNull(p.Expect(mark, Type.addressUrlChanged, x => SubProcessFixture.Decode(x.keyValues["address"]) == p.Site + "first"));
        }

        [Fact]
        public void BankingModeAsksForUnknownDomainsYesAddsNoCloses()
        {
            WebBrowserWrapper tab = NewTab("bank", p.Site + "start", true);
            string blocked = p.Unknown + "bank";
            Assert.True(Load(blocked, Type.loadingstate, x => !(bool)x.keyValues["loadingState"]));
            Assert.StartsWith("data:text/html", tab.getBrowser().Address);
            string key = Global.whitelistErrorHashes.Single(x => x.Value == blocked).Key;

            int mark = p.Mark;
            Assert.True(Load(key + "/", Type.whiteListAndFavorite, x => (string)x.keyValues["domain"] == "127.0.0.2" && (string)x.keyValues["title"] == "Title of /bank"));
            Assert.NotNull(p.Expect(mark, Type.addressUrlChanged, x => SubProcessFixture.Decode(x.keyValues["address"]) == blocked));
            Assert.Contains(WhitelistGlobal.currentWhiteList, x => x.domain == "127.0.0.2");
            Assert.Null(p.Expect(mark, Type.addressUrlChanged, x => SubProcessFixture.Decode(x.keyValues["address"]).Contains("q=about:blank"), 10));

            WhitelistGlobal.ResetWhiteList();
            NewTab("bank2", p.Site + "start", true);
            Assert.True(Load(blocked, Type.loadingstate, x => !(bool)x.keyValues["loadingState"]));
            key = Global.whitelistErrorHashes.Last(x => x.Value == blocked).Key;
            Assert.True(Load(key + "_/", Type.closetab, x => (string)x.keyValues["tabId"] == "bank2"));
            // closetab is sent just before the tab is removed.
            Assert.True(SpinWait.SpinUntil(() => !BrowserWrapperHandling.browserContains("bank2"), 5000));

            // A check that throws (here on an entry without a domain) keeps the site blocked.
            NewTab("bank3", p.Site + "start", true);
            WhitelistGlobal.currentWhiteList.Add(new WhiteListEntry { url = "no domain" });
            mark = p.Mark;
            p.Send(Type.load, new Dictionary<string, object> { { "url", blocked } });
            Assert.Null(p.Expect(mark, Type.addressUrlChanged, x => SubProcessFixture.Decode(x.keyValues["address"]) == blocked, 40));
            WhitelistGlobal.ResetWhiteList();
        }

        [Fact]
        public void ErrorStatusShowsErrorPageAndTextWithoutHostIsSearched()
        {
            WebBrowserWrapper tab = NewTab("err", p.Site + "start", false);
            Assert.True(Load(p.Site + "broken", Type.loadingstate, x => !(bool)x.keyValues["loadingState"]));
            Thread.Sleep(200);
            string page = Encoding.UTF8.GetString(Convert.FromBase64String(tab.getBrowser().Address.Substring("data:text/html;base64,".Length)));
            Assert.Contains(LanguageHelper.getText("500Title"), page);

            Assert.True(Load("http://example.invalid/", Type.loadingstate, x => !(bool)x.keyValues["loadingState"]));
            Thread.Sleep(200);
            Assert.StartsWith("data:text/html", tab.getBrowser().Address);

            p.Send(Type.setBankingMode, new Dictionary<string, object> { { "bankingmode", true } });
            Assert.True(Load("some words", Type.addressUrlChanged, x => SubProcessFixture.Decode(x.keyValues["address"]) == p.Site + "search?q=some%20words"));
        }

        [Fact]
        public void DownloadIsRecordedAndReported()
        {
            NewTab("dl", p.Site + "start", false);
            int mark = p.Mark;
            p.Send(Type.load, new Dictionary<string, object> { { "url", p.Site + "file.bin" } });
            Assert.NotNull(p.Expect(mark, Type.downloadadded));
            Assert.NotNull(p.Expect(mark, Type.downloadalaram, x => x.keyValues["secureDownload"].ToString().Contains("\"isComplete\": true")));
            Assert.Contains(Global.secureDownloads.GetDownloads().Values, x => x.name == "file.bin" && x.isComplete);
            Assert.Equal(150000, new FileInfo(Path.Combine(p.DownloadDir, "file.bin")).Length);
        }

        [Fact]
        public void InitdataHandsOnUserAndMasterPassword()
        {
            string salt = SecureContainer.getSalt();
            var settings = new Dictionary<string, object>(p.Settings);
            settings["userpassword"] = Rijndael.Encrypt("user-pw", salt, salt);
            settings["masterpassword"] = Rijndael.Encrypt("master-pw", Rijndael.Sha512("user-pw"), salt);
            int mark = p.Mark;
            p.Send(Type.initdata, settings);
            p.Send(Type.getFormsHandle);
            Assert.NotNull(p.Expect(mark, Type.getFormsHandle));
            Assert.Equal("user-pw", SecureContainer.GetUserPassword().ToString());
            Assert.Equal("master-pw", SecureContainer.GetMasterPassword().ToString());
        }

        [Fact]
        public void TabOpenedWithNotificationKeepsTypeAndSelection()
        {
            WebBrowserWrapper selected = NewTab("shown", p.Site + "start", false);
            int mark = p.Mark;
            p.Send(Type.newtabwithwpfnotification, new Dictionary<string, object> { { "type", "quota" }, { "url", p.Site + "quota" }, { "select", false } });
            EventHandlingObject added = p.Expect(mark, Type.newtab);
            Assert.Equal("quota", added.keyValues["type"]);
            Assert.False((bool)added.keyValues["select"]);
            Assert.Equal(WebBrowserWrapper.BrowserType.quota, BrowserWrapperHandling.getBrowser(SubProcessFixture.Decode(added.keyValues["id"])).browserType);
            Assert.Same(selected, BrowserWrapperHandling.getSelectedBrowser());
        }

        [Fact]
        public void EscapeLeavesPageFullscreen()
        {
            var browser = NewTab("full", p.Site + "start", false).getBrowser();
            browser.DisplayHandler.OnFullscreenModeChange(browser, browser.GetBrowser(), true);
            Assert.True(Program.mainForm.isFullscreen);
            int mark = p.Mark;
            Assert.True(browser.KeyboardHandler.OnKeyEvent(browser, browser.GetBrowser(), KeyType.RawKeyDown, 27, 27, CefEventFlags.None, false));
            Assert.False(Program.mainForm.isFullscreen);
            Assert.NotNull(p.Expect(mark, Type.setFullScreen, x => !(bool)x.keyValues["fullscreen"]));
        }

        [Fact]
        public async System.Threading.Tasks.Task CookieCollectorHandsOnTheVisitedCookies()
        {
            var collector = new CookieCollector();
            bool delete = false;
            collector.Visit(new CefSharp.Cookie { Name = "a", Value = "1" }, 0, 2, ref delete);
            collector.Visit(new CefSharp.Cookie { Name = "b", Value = "2" }, 1, 2, ref delete);
            collector.Dispose();
            Assert.Equal("a=1; b=2", CookieCollector.GetCookieHeader(await collector.Task));

            var none = new CookieCollector();
            none.Dispose();
            Assert.True(none.Task.IsCompleted);
            Assert.Empty(await none.Task);
        }

        class Response : IResponse
        {
            public int StatusCode { get; set; }
            public string StatusText { get; set; }
            public string MimeType { get; set; }
            public System.Collections.Specialized.NameValueCollection Headers { get; set; }
        }

        [Fact]
        public void ResourceHandlerAnswersWithTheGivenContent()
        {
            IResourceHandler handler = new ResourceHandler { Stream = new MemoryStream(Encoding.UTF8.GetBytes("body")), StatusCode = 404, StatusText = "Not Found", MimeType = "text/plain" };
            var response = new Response();
            handler.GetResponseHeaders(response, out long length, out string redirect);
            Assert.Equal(4, length);
            Assert.Equal(404, response.StatusCode);
            Assert.Equal("text/plain", response.MimeType);
            byte[] buffer = new byte[16];
            var dataOut = new MemoryStream(buffer);
            Assert.True(handler.Read(dataOut, out int read, null));
            Assert.Equal(4, dataOut.Position);
            Assert.Equal("body", Encoding.UTF8.GetString(buffer, 0, read));
        }
    }
}
