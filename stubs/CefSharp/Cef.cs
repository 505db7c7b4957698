// Plain stand-in for the CefSharp package, which can't be had here (Chromium does not run under Mono):
// Cef start-up and shutdown, the settings, request contexts and the WebBrowserExtensions the code calls.
// Nothing is rendered; the log lines Chromium would write go to CefSettings.LogFile.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace CefSharp
{
    public static class Cef
    {
        static CefSettingsBase settings;

        public static bool IsInitialized { get; private set; }

        public static bool Initialize(CefSettingsBase cefSettings)
        {
            if (IsInitialized) return false;
            settings = cefSettings;
            foreach (string dir in new[] { cefSettings.CachePath, cefSettings.UserDataPath })
                if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            IsInitialized = true;
            return true;
        }

        public static void Shutdown()
        {
            IsInitialized = false;
        }

        internal static void Log(string text)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, settings?.LogFile ?? "debug.log");
            lock (typeof(Cef)) File.AppendAllText(file, DateTime.Now.ToString("s") + " " + text + Environment.NewLine);
        }
    }

    public abstract class CefSettingsBase
    {
        public string CachePath { get; set; }
        public string UserDataPath { get; set; }
        public string LogFile { get; set; } = "debug.log";
        public IDictionary<string, string> CefCommandLineArgs { get; } = new Dictionary<string, string>();

        public void SetOffScreenRenderingBestPerformanceArgs()
        {
            CefCommandLineArgs["disable-gpu"] = "1";
            CefCommandLineArgs["disable-gpu-compositing"] = "1";
            CefCommandLineArgs["enable-begin-frame-scheduling"] = "1";
            CefCommandLineArgs["disable-gpu-vsync"] = "1";
        }
    }

    public class RequestContext : IDisposable
    {
        readonly Dictionary<string, object> preferences = new Dictionary<string, object>();

        public bool SetPreference(string name, object value, out string error)
        {
            lock (preferences) preferences[name] = value;
            error = null;
            return true;
        }

        public void Dispose() { }
    }

    public static class WebBrowserExtensions
    {
        public static void LoadHtml(this IWebBrowser browser, string html, bool base64Encode = false)
        {
            browser.Load(base64Encode ? "data:text/html;base64," + Convert.ToBase64String(Encoding.UTF8.GetBytes(html)) : "data:text/html," + Uri.EscapeDataString(html));
        }

        public static void Stop(this IWebBrowser browser) => browser.GetBrowser().StopLoad();

        public static IFrame GetFocusedFrame(this IWebBrowser browser) => browser.GetBrowser().FocusedFrame;

        public static void Print(this IWebBrowser browser) => browser.GetBrowser().Print();

        public static void Print(this IBrowser browser) => Cef.Log("Print: " + browser.MainFrame.Url());

        static string Url(this IFrame frame) => ((WinForms.ChromiumWebBrowser.Frame)frame).Owner.Address;

        // Network.setUserAgentOverride is the one DevTools method the stand-in knows: it sets the
        // User-Agent of the browser's later requests.
        public static Task<int> ExecuteDevToolsMethodAsync(this IWebBrowser browser, string method, IDictionary<string, object> parameters = null)
        {
            if (method != "Network.setUserAgentOverride") return Task.FromResult(0);
            ((WinForms.ChromiumWebBrowser)browser).UserAgent = (string)parameters["userAgent"];
            return Task.FromResult(1);
        }
    }
}

namespace CefSharp.OffScreen
{
    public class CefSettings : CefSettingsBase { }
}
