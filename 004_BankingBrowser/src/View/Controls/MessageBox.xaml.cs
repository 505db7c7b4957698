using System.Windows;

namespace BankingBrowser.View.Controls {
    /// <summary>
    /// OK dialog. It shows itself, since its callers only subscribe to okClicked or Closed.
    /// </summary>
    public partial class MessageBox : Window {
        public event RoutedEventHandler okClicked;

        public MessageBox(string title, string text) {
            InitializeComponent();
            Title = title;
            this.text.Text = text;
            Show();
        }

        private void okButton_Click(object sender, RoutedEventArgs e) {
            Close();
            okClicked?.Invoke(this, e);
        }
    }
}
