using System.Windows;

namespace BankingBrowser.View.Controls {
    /// <summary>
    /// Yes/no question. It shows itself, since its callers only subscribe to yesClicked.
    /// </summary>
    public partial class MessageDialog : Window {
        public event RoutedEventHandler yesClicked;

        public MessageDialog(string question, string title) {
            InitializeComponent();
            Title = title;
            this.question.Text = question;
            Show();
        }

        private void yesButton_Click(object sender, RoutedEventArgs e) {
            Close();
            yesClicked?.Invoke(this, e);
        }

        private void noButton_Click(object sender, RoutedEventArgs e) {
            Close();
        }
    }
}
