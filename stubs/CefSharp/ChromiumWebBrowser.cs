// Plain stand-in for CefSharp.WinForms.ChromiumWebBrowser, which can't be had here (Chromium does not
// run under Mono). No rendering and no JavaScript: it paints its address and title as plain text and
// drives the project's handlers as Chromium would. data:, file:, about: and http(s) on loopback are
// read for real; any other host is reported as a connection failure without touching the network.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Mime;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace CefSharp.WinForms
{
    public class CefSettings : CefSettingsBase { }

    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        enum Nav { New, History, Redirect }

        readonly Browser browser;
        readonly List<string> history = new List<string>();
        int historyIndex = -1;
        int generation;
        static int downloadIds;
        bool started;
        readonly string initialAddress;

        public ChromiumWebBrowser(string address = "", RequestContext requestContext = null)
        {
            initialAddress = address;
            RequestContext = requestContext ?? new RequestContext();
            browser = new Browser(this);
            BackColor = System.Drawing.Color.White;
            SetStyle(ControlStyles.Selectable | ControlStyles.ResizeRedraw, true);
        }

        public IRequestHandler RequestHandler { get; set; }
        public ILoadHandler LoadHandler { get; set; }
        public IDisplayHandler DisplayHandler { get; set; }
        public IDownloadHandler DownloadHandler { get; set; }
        public IKeyboardHandler KeyboardHandler { get; set; }
        public IContextMenuHandler MenuHandler { get; set; }
        public ILifeSpanHandler LifeSpanHandler { get; set; }
        public IJsDialogHandler JsDialogHandler { get; set; }
        public IFocusHandler FocusHandler { get; set; }
        public RequestContext RequestContext { get; }
        public IBrowserSettings BrowserSettings { get; } = new Settings();
        public string Address { get; private set; }
        public string Title { get; private set; }
        public bool IsLoading { get; private set; }
        public bool IsBrowserInitialized => !IsDisposed;
        internal string UserAgent { get; set; }

        public event EventHandler<AddressChangedEventArgs> AddressChanged;
        public event EventHandler<TitleChangedEventArgs> TitleChanged;
        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;

        public IBrowser GetBrowser() => browser;

        public void Load(string url) => Navigate(url, Nav.New);

        // As in Chromium's WinForms control, the start address loads once the control has its window.
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            LifeSpanHandler?.OnAfterCreated(this, browser);
            if (!started && !string.IsNullOrEmpty(initialAddress)) Load(initialAddress);
        }

        void Navigate(string url, Nav nav)
        {
            started = true;
            int gen = Interlocked.Increment(ref generation);
            var request = new Request(url);
            if (RequestHandler != null && RequestHandler.OnBeforeBrowse(this, browser, browser.MainFrame, request, false, nav == Nav.Redirect)) return;
            if (gen != generation) return;
            SetLoading(true);
            LoadHandler?.OnFrameLoadStart(this, new FrameLoadStartEventArgs(browser, browser.MainFrame, url));
            lock (history)
            {
                if (nav == Nav.New)
                {
                    history.RemoveRange(historyIndex + 1, history.Count - historyIndex - 1);
                    history.Add(url);
                    historyIndex++;
                }
                else if (nav == Nav.Redirect) history[historyIndex] = url;
            }
            SetAddress(url);

            bool disableDefault = false;
            IResourceRequestHandler handler = RequestHandler?.GetResourceRequestHandler(this, browser, browser.MainFrame, request, true, false, null, ref disableDefault);
            if (handler != null && handler.OnBeforeResourceLoad(this, browser, browser.MainFrame, request, new RequestCallback()) == CefReturnValue.Cancel)
            {
                Fail(gen, url, CefErrorCode.Aborted);
                return;
            }
            Stream body = null;
            Response response = null;
            try { response = Fetch(request, out body); }
            catch (Exception) { } // unreadable: reported as a connection failure
            if (gen != generation) { body?.Dispose(); return; }
            if (response == null)
            {
                Fail(gen, url, CefErrorCode.ConnectionFailed);
                return;
            }
            string location = response.Headers["Location"];
            if (response.StatusCode >= 300 && response.StatusCode < 400 && location != null)
            {
                body.Dispose();
                string newUrl = new Uri(new Uri(url), location).ToString();
                handler?.OnResourceRedirect(this, browser, browser.MainFrame, request, response, ref newUrl);
                Navigate(newUrl, Nav.Redirect);
                return;
            }
            if (handler != null && handler.OnResourceResponse(this, browser, browser.MainFrame, request, response))
            {
                body.Dispose();
                if (gen == generation) SetLoading(false);
                return;
            }
            if (gen != generation) { body.Dispose(); return; }
            if ((response.Headers["Content-Disposition"] ?? "").StartsWith("attachment", StringComparison.OrdinalIgnoreCase) || response.MimeType == "application/octet-stream")
            {
                new Thread(() => Download(url, response, body)) { IsBackground = true }.Start();
                SetLoading(false);
                return;
            }
            string text;
            using (var reader = new StreamReader(body, Encoding.UTF8)) text = reader.ReadToEnd();
            handler?.OnResourceLoadComplete(this, browser, browser.MainFrame, request, response, UrlRequestStatus.Success, text.Length);
            if (gen != generation) return;
            Match title = Regex.Match(text, "<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            Title = title.Success ? WebUtility.HtmlDecode(title.Groups[1].Value.Trim()) : url;
            var titleArgs = new TitleChangedEventArgs(Title);
            DisplayHandler?.OnTitleChanged(this, titleArgs);
            TitleChanged?.Invoke(this, titleArgs);
            LoadHandler?.OnFrameLoadEnd(this, new FrameLoadEndEventArgs(browser, browser.MainFrame, url, response.StatusCode));
            if (gen == generation) SetLoading(false);
        }

        Response Fetch(Request request, out Stream body)
        {
            body = null;
            Uri uri;
            if (!Uri.TryCreate(request.Url, UriKind.Absolute, out uri)) return null;
            if (uri.Scheme == "about") return Answer(new MemoryStream(), "text/html", out body);
            if (uri.Scheme == "data")
            {
                string raw = request.Url.Substring(5);
                int comma = raw.IndexOf(',');
                if (comma < 0) return null;
                string meta = raw.Substring(0, comma), data = raw.Substring(comma + 1);
                byte[] bytes = meta.EndsWith(";base64") ? Convert.FromBase64String(Uri.UnescapeDataString(data)) : Encoding.UTF8.GetBytes(Uri.UnescapeDataString(data));
                string mime = meta.Split(';')[0];
                return Answer(new MemoryStream(bytes), mime == "" ? "text/plain" : mime, out body);
            }
            if (uri.IsFile)
            {
                if (!File.Exists(uri.LocalPath)) return null;
                string ext = Path.GetExtension(uri.LocalPath).ToLowerInvariant();
                return Answer(File.OpenRead(uri.LocalPath), ext == ".html" || ext == ".htm" ? "text/html" : ext == ".txt" ? "text/plain" : "application/octet-stream", out body);
            }
            if ((uri.Scheme != "http" && uri.Scheme != "https") || !uri.IsLoopback) return null;
            var web = (HttpWebRequest)WebRequest.Create(uri);
            web.Proxy = null;
            web.AllowAutoRedirect = false;
            if (UserAgent != null) web.UserAgent = UserAgent;
            foreach (string key in request.Headers)
                if (!WebHeaderCollection.IsRestricted(key)) web.Headers.Add(key, request.Headers[key]);
            HttpWebResponse answer;
            try { answer = (HttpWebResponse)web.GetResponse(); }
            catch (WebException ex) when (ex.Response != null) { answer = (HttpWebResponse)ex.Response; }
            catch (WebException) { return null; }
            body = answer.GetResponseStream();
            return new Response
            {
                StatusCode = (int)answer.StatusCode,
                StatusText = answer.StatusDescription,
                MimeType = (answer.ContentType ?? "").Split(';')[0].Trim(),
                Headers = new NameValueCollection(answer.Headers),
                Length = answer.ContentLength
            };
        }

        static Response Answer(Stream content, string mime, out Stream body)
        {
            body = content;
            return new Response { StatusCode = 200, StatusText = "OK", MimeType = mime, Headers = new NameValueCollection { { "Content-Type", mime } }, Length = content.Length };
        }

        void Fail(int gen, string url, CefErrorCode code)
        {
            LoadHandler?.OnLoadError(this, new LoadErrorEventArgs(browser, browser.MainFrame, code, code.ToString(), url));
            if (gen == generation) SetLoading(false);
        }

        void SetLoading(bool loading)
        {
            IsLoading = loading;
            bool back, forward;
            lock (history) { back = historyIndex > 0; forward = historyIndex < history.Count - 1; }
            var args = new LoadingStateChangedEventArgs(browser, back, forward, loading);
            LoadHandler?.OnLoadingStateChange(this, args);
            LoadingStateChanged?.Invoke(this, args);
        }

        void SetAddress(string url)
        {
            Address = url;
            var args = new AddressChangedEventArgs(browser, url);
            DisplayHandler?.OnAddressChanged(this, args);
            AddressChanged?.Invoke(this, args);
            try { if (IsHandleCreated && !IsDisposed) BeginInvoke((Action)Invalidate); }
            catch (InvalidOperationException) { } // the window went away meanwhile
        }

        void Walk(int step)
        {
            string url;
            lock (history)
            {
                if (historyIndex + step < 0 || historyIndex + step >= history.Count) return;
                historyIndex += step;
                url = history[historyIndex];
            }
            Navigate(url, Nav.History);
        }

        void StopLoad()
        {
            Interlocked.Increment(ref generation);
            if (!IsLoading) return;
            LoadHandler?.OnLoadError(this, new LoadErrorEventArgs(browser, browser.MainFrame, CefErrorCode.Aborted, "Aborted", Address));
            SetLoading(false);
        }

        void StartDownload(string url)
        {
            Stream body = null;
            Response response = null;
            try { response = Fetch(new Request(url), out body); }
            catch (Exception) { }
            if (response != null) new Thread(() => Download(url, response, body)) { IsBackground = true }.Start();
        }

        void Download(string url, Response response, Stream body)
        {
            using (body)
            {
                if (DownloadHandler == null || !DownloadHandler.CanDownload(this, browser, url, "GET")) return;
                string name = null;
                try { name = new ContentDisposition(response.Headers["Content-Disposition"]).FileName; } catch (Exception) { }
                if (string.IsNullOrEmpty(name)) name = Path.GetFileName(new Uri(url).LocalPath);
                var item = new DownloadItem { Id = Interlocked.Increment(ref downloadIds), Url = url, SuggestedFileName = string.IsNullOrEmpty(name) ? "download" : name, TotalBytes = response.Length };
                var before = new BeforeDownloadCallback();
                DownloadHandler.OnBeforeDownload(this, browser, item, before);
                if (before.Path == null) return;
                item.FullPath = before.Path.Replace('\\', Path.DirectorySeparatorChar);
                item.IsInProgress = true;
                var callback = new DownloadItemCallback();
                var clock = Stopwatch.StartNew();
                try
                {
                    using (var file = File.Create(item.FullPath))
                    {
                        var buffer = new byte[65536];
                        int read;
                        while (!callback.Cancelled && (read = body.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            file.Write(buffer, 0, read);
                            item.ReceivedBytes += read;
                            item.PercentComplete = item.TotalBytes > 0 ? (int)(item.ReceivedBytes * 100 / item.TotalBytes) : 0;
                            item.CurrentSpeed = (long)(item.ReceivedBytes / Math.Max(clock.Elapsed.TotalSeconds, 0.001));
                            DownloadHandler.OnDownloadUpdated(this, browser, item, callback);
                        }
                    }
                }
                catch (Exception)
                {
                    callback.Cancel(); // the file can't be written or the answer broke off: the download fails
                }
                item.IsInProgress = false;
                if (callback.Cancelled)
                {
                    item.IsCancelled = true;
                    try { File.Delete(item.FullPath); } catch (IOException) { }
                }
                else
                {
                    item.IsComplete = true;
                    item.TotalBytes = item.ReceivedBytes;
                    item.PercentComplete = 100;
                }
                DownloadHandler.OnDownloadUpdated(this, browser, item, callback);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, Title + Environment.NewLine + Address, Font, ClientRectangle, ForeColor, TextFormatFlags.WordBreak);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            e.Handled = Key(KeyType.RawKeyDown, e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            e.Handled = Key(KeyType.KeyUp, e);
        }

        bool Key(KeyType type, KeyEventArgs e)
        {
            if (KeyboardHandler == null) return false;
            CefEventFlags flags = (e.Control ? CefEventFlags.ControlDown : 0) | (e.Shift ? CefEventFlags.ShiftDown : 0) | (e.Alt ? CefEventFlags.AltDown : 0);
            bool shortcut = false;
            return KeyboardHandler.OnPreKeyEvent(this, browser, type, (int)e.KeyCode, (int)e.KeyCode, flags, false, ref shortcut)
                || KeyboardHandler.OnKeyEvent(this, browser, type, (int)e.KeyCode, (int)e.KeyCode, flags, false);
        }

        // A right click shows the menu that the MenuHandler builds and hands its commands back.
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button != MouseButtons.Right || MenuHandler == null) return;
            var model = new MenuModel();
            var parameters = new ContextMenuParams();
            MenuHandler.OnBeforeContextMenu(this, browser, browser.MainFrame, parameters, model);
            if (model.Count == 0 || MenuHandler.RunContextMenu(this, browser, browser.MainFrame, parameters, model, null)) return;
            var menu = new ContextMenuStrip();
            for (int i = 0; i < model.Count; i++)
            {
                CefMenuCommand id = model.GetCommandIdAt(i);
                if (model.GetLabelAt(i) == null) menu.Items.Add(new ToolStripSeparator());
                else menu.Items.Add(model.GetLabelAt(i), null, (s, a) => MenuHandler.OnContextMenuCommand(this, browser, browser.MainFrame, parameters, id, CefEventFlags.None));
            }
            menu.Closed += (s, a) => MenuHandler.OnContextMenuDismissed(this, browser, browser.MainFrame);
            menu.Show(this, e.Location);
        }

        protected override void Dispose(bool disposing)
        {
            Interlocked.Increment(ref generation);
            LifeSpanHandler?.OnBeforeClose(this, browser);
            base.Dispose(disposing);
        }

        class Browser : IBrowser, IBrowserHost
        {
            readonly ChromiumWebBrowser owner;
            public Browser(ChromiumWebBrowser owner) { this.owner = owner; MainFrame = new Frame(owner); }
            public bool IsDisposed => owner.IsDisposed;
            public bool IsPopup => false;
            public IFrame MainFrame { get; }
            public IFrame FocusedFrame => MainFrame;
            public IBrowserHost GetHost() => this;
            public void GoBack() => owner.Walk(-1);
            public void GoForward() => owner.Walk(1);
            public void StopLoad() => owner.StopLoad();
            public void Reload(bool ignoreCache = false) => owner.Walk(0);
            public void StartDownload(string url) => owner.StartDownload(url);
        }

        internal class Frame : IFrame
        {
            public Frame(ChromiumWebBrowser owner) { Owner = owner; }
            public ChromiumWebBrowser Owner { get; }
            public bool IsValid => !Owner.IsDisposed;
            public bool IsMain => true;
            public void LoadUrl(string url) => Owner.Load(url);
            // Nothing is rendered, so there is no selection to copy and no field to paste into.
            public void Copy() { }
            public void Paste() { }
        }

        class Request : IRequest
        {
            public Request(string url) { Url = url; }
            public string Url { get; }
            public NameValueCollection Headers { get; set; } = new NameValueCollection();
            public ResourceType ResourceType => ResourceType.MainFrame;
        }

        class Response : IResponse
        {
            public int StatusCode { get; set; }
            public string StatusText { get; set; }
            public string MimeType { get; set; }
            public NameValueCollection Headers { get; set; }
            public long Length;
        }

        class RequestCallback : IRequestCallback
        {
            public bool IsDisposed { get; private set; }
            public void Continue(bool allow) { }
            public void Cancel() { }
            public void Dispose() => IsDisposed = true;
        }

        class BeforeDownloadCallback : IBeforeDownloadCallback
        {
            public string Path;
            public bool IsDisposed { get; private set; }
            public void Continue(string downloadPath, bool showDialog) => Path = downloadPath;
            public void Dispose() => IsDisposed = true;
        }

        class DownloadItemCallback : IDownloadItemCallback
        {
            public volatile bool Cancelled;
            public void Cancel() => Cancelled = true;
            public void Dispose() { }
        }

        class Settings : IBrowserSettings { }

        class ContextMenuParams : IContextMenuParams
        {
            public string LinkUrl => "";
            public string SourceUrl => "";
            public bool HasImageContents => false;
        }

        class MenuModel : IMenuModel
        {
            readonly List<KeyValuePair<CefMenuCommand, string>> items = new List<KeyValuePair<CefMenuCommand, string>>();
            public int Count => items.Count;
            public bool Clear() { items.Clear(); return true; }
            public bool AddSeparator() { items.Add(new KeyValuePair<CefMenuCommand, string>(CefMenuCommand.NotFound, null)); return true; }
            public bool AddItem(CefMenuCommand commandId, string label) { items.Add(new KeyValuePair<CefMenuCommand, string>(commandId, label)); return true; }
            public string GetLabelAt(int index) => items[index].Value;
            public CefMenuCommand GetCommandIdAt(int index) => items[index].Key;
        }
    }
}
