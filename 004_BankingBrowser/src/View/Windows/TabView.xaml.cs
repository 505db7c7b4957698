using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BankingBrowser.Helper;
using BankingBrowser.View.Controls.CloasableTab;
using BankingBrowser.ViewModel.ViewModels;
using LanleTor.Favorites;
using LanleTor.Helper;
using LanleTor.SecureHandling;

namespace BankingBrowser.View.Windows {
    /// <summary>
    /// The home tab (sign-up or sign-in, then the favorites) and the "add banking sites" tab (the
    /// favorites; a site is added by opening it from the address bar while banking mode is on).
    /// </summary>
    public partial class TabView : UserControl {
        public static TabView thisInstance;
        public ClosableTab theTab;
        private readonly ClosableTab.menuType type;

        public TabView(ClosableTab.menuType type, ClosableTab theTab) {
            thisInstance = this;
            this.type = type;
            this.theTab = theTab;
            InitializeComponent();
            menuBar.setUnsetBankingMode(Global.bankingMode, true);
            menuBar.activatOnlyUrlText();
            userName.Description = L.G("BankingBrowser.username");
            password.Description = L.G("BankingBrowser.password");
            setLogo();
            showSignedIn(SecureContainer.HasUserPassword());
        }

        public void Dispose() {
            menuBar.Dispose();
        }

        /// <summary>
        /// Until the user has signed in, the home tab only offers the sign-in (on first start with
        /// a user name, to make the user) and the address bar stays locked.
        /// </summary>
        private void showSignedIn(bool signedIn) {
            bool home = type == ClosableTab.menuType.BankingBrowserMainTab;
            signInBox.Visibility = home && !signedIn ? Visibility.Visible : Visibility.Collapsed;
            userName.Visibility = App.Settings.firstStart ? Visibility.Visible : Visibility.Collapsed;
            menuBar.IsEnabled = signedIn || !home;
            favoriteBox.Visibility = signedIn || !home ? Visibility.Visible : Visibility.Collapsed;
            if (favoriteBox.Visibility == Visibility.Visible)
                setFavoriteBox(0);
        }

        /// <summary>
        /// First start: the password must pass the rules, and a master password is made and
        /// stored encrypted with it. Later: the password must open the stored master password.
        /// Either way BrowserSubProcess then gets the passwords through initdata.
        /// </summary>
        private void signInButton_Click(object sender, RoutedEventArgs e) {
            string pw = password.PasswordBox.Password;
            if (App.Settings.firstStart) {
                if (string.IsNullOrWhiteSpace(userName.TextBox.Text) || !SecureContainer.CheckPasswordbyRules(pw)) {
                    signInText.Text = L.G("BankingBrowser.passwordrules");
                    return;
                }
                App.Settings.username = userName.TextBox.Text;
                App.Settings.masterPassword = SecureContainer.CreateFirstPassword(pw);
                App.Settings.firstStart = false;
                App.SaveSettings();
            } else {
                SecureContainer.SetMasterPassword(App.Settings.masterPassword);
                if (!SecureContainer.CheckIfPasswordIsCorrect(pw)) {
                    signInText.Text = L.G("BankingBrowser.wrongpassword");
                    return;
                }
            }
            SecureContainer.Set_up(App.Settings.username, pw);
            password.PasswordBox.Clear();
            signInText.Text = "";
            showSignedIn(true);
            InterCommunication.GetInstance().SendInitData();
        }

        /// <summary>
        /// Shows the visible favorites from the given index on; a click opens one in a new tab.
        /// </summary>
        public void setFavoriteBox(int start) {
            favoriteBox.Children.Clear();
            foreach (Favorite f in FavoritesManager.GetVisibleFavoritesOnly().Skip(start)) {
                Button b = new Button { Content = f.name, ToolTip = f.url, Margin = new Thickness(4) };
                b.Click += (s, e) => MainViewModel.thisInstance.AddItem(f.name, ClosableTab.menuType.none, f.url, true, false);
                favoriteBox.Children.Add(b);
            }
        }

        /// <summary>
        /// Green while banking mode is on, red while it is off, as on the menu bar.
        /// </summary>
        public void setLogo() {
            logo.Color = GraphicsHelper.HexToBrush(Global.bankingMode ? "#08cc97" : "#fe2d34");
        }
    }
}
