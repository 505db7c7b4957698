using System;
using System.Windows;
using System.Windows.Threading;
using BankingBrowser.Helper;
using LanleTor.BaseObjects;

namespace BankingBrowser.View.Windows {
    /// <summary>
    /// Shown while the app waits for BrowserSubProcess; it closes itself once the helper's window
    /// handle has arrived.
    /// </summary>
    public partial class WaitingScreen : Window {
        private readonly DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(500) };

        public WaitingScreen() {
            InitializeComponent();
            waitingText.Text = L.G("BankingBrowser.loadingtext");
            timer.Tick += (s, e) => {
                if (BaseGlobal.formsWindowHandle != IntPtr.Zero) {
                    timer.Stop();
                    Close();
                }
            };
            timer.Start();
            Show();
        }
    }
}
