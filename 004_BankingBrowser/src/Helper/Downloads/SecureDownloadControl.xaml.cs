using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using LanleTor.CommunicationHandling;
using LanleTor.Downloads;
using Newtonsoft.Json;

namespace BankingBrowser.Helper.Downloads {
    /// <summary>
    /// One row of the download lists: name, size, speed and progress, and a button that cancels
    /// a running download in BrowserSubProcess.
    /// </summary>
    public partial class SecureDownloadControl : UserControl {
        public SecureDownload secureDownload;

        public SecureDownloadControl(SecureDownload sd) {
            InitializeComponent();
            secureDownload = sd;
            Refresh();
        }

        public void SetColor(Brush brush) {
            downloadText.Foreground = brush;
        }

        /// <summary>
        /// Shows the download's current state; the stored instance is updated in place.
        /// </summary>
        public void Refresh() {
            downloadText.Text = secureDownload.ToString();
            cancelButton.Visibility = secureDownload.isComplete || secureDownload.isCanceled || secureDownload.cancel
                ? Visibility.Collapsed : Visibility.Visible;
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e) {
            secureDownload.cancel = true;
            EventHandlingObject eho = new EventHandlingObject(EventHandlingObject.EventType.downloadinfo);
            eho.keyValues["secureDownload"] = JsonConvert.SerializeObject(secureDownload);
            InterCommunication.GetInstance().SendMessage(InterCommunication.ChannelFORMS, eho);
            Refresh();
        }
    }
}
