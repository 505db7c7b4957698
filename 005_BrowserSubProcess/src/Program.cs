using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using AbLog.Commons;
using AbLog.Commons.Interfaces;
using CefSharp;
using CefSharp.WinForms;

[assembly: InternalsVisibleTo("Tests")]

namespace BrowserSubProcess
{
    /// <summary>
    /// Started by BankingBrowser as "BrowserSubProcess.exe ef1|ef2" (flash on or off). It holds the
    /// browser tabs in its form and is driven through InterCommunication.
    /// </summary>
    static class Program
    {
        public static CefMainFrm mainForm;
        public static IAbLog Log = new FileLog(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BrowserSubProcess.log"));

        [STAThread]
        static void Main(string[] args)
        {
            Start(args.Length > 0 && args[0] == "ef1");
            Application.Run(mainForm);
        }

        /// <summary>
        /// Cef once per process, with cache and cookies beside the exe (BankingBrowser empties both
        /// on exit); then the form and the listener, both on this, the UI thread.
        /// </summary>
        internal static void Start(bool enableFlash)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            CefSettings settings = new CefSettings() { CachePath = Path.Combine(dir, "pwCache"), UserDataPath = Path.Combine(dir, "pwCookies") };
            if (enableFlash)
            {
                settings.CefCommandLineArgs["enable-system-flash"] = "1";
            }
            if (!Cef.IsInitialized)
            {
                Cef.Initialize(settings);
            }
            Global.enableFlash = enableFlash;

            mainForm = new CefMainFrm();
            InterCommunication.close += (sender, e) => mainForm.BeginInvoke(new Action(() =>
            {
                Cef.Shutdown();
                Application.Exit();
            }));
            InterCommunication.getInstance().Init(InterCommunication.ChannelFORMS);
        }
    }
}
