/*
 * A settings drop-down window whose buttons each open a browser page as a tab. Most handlers
 * follow one pattern. They hide the open menu through MenuBarControl.hideMenus and look on
 * MainViewModel.thisInstance for an existing tab of the wanted menuType. If one exists it is
 * selected; otherwise a new tab is added with a title from L.G. Home and the add-sites page look
 * up the TabView instead and select its theTab. Sign-off clears stored passwords and rebuilds the
 * tab set.
 */
namespace BankingBrowser.View.Controls.MenuBars {
    using System.Windows;
    using System.Windows.Controls;
    using BankingBrowser.View.Controls.CloasableTab;
    using BankingBrowser.View.Windows;
    using BankingBrowser.ViewModel.ViewModels;
    using BankingBrowser.Helper;
    using LanleTor.SecureHandling;

    /// <summary>
    /// Interaktionslogik für SettingsMenuBar.xaml
    /// </summary>
    public partial class SettingsMenuBar : Window {
        public SettingsMenuBar() {
            InitializeComponent();
        }

        public void Dispose() {
            
        }

        /// <summary>
        /// Same downloads-tab behaviour as the downloads menu's show-all button, reached from this
        /// menu.
        /// </summary>
        private void MenuDownloads_Click(object sender, RoutedEventArgs e) {
            MenuBarControl.hideMenus(MenuBarControl.menutype.downloads);
            ClosableTab ct = MainViewModel.thisInstance.getTabIfAvailable(ClosableTab.menuType.downloads);
            if(ct != null) {
                MainViewModel.thisInstance.selectItem(ct);
            } else {
                MainViewModel.thisInstance.AddItem(L.G("General.Downloads"), ClosableTab.menuType.downloads, null, true);
            }
        }

        /// <summary>
        /// Hides the settings menu, then selects the settings tab or creates it.
        /// </summary>
        private void MenuSettings_Click(object sender, RoutedEventArgs e) {
            MenuBarControl.hideMenus(MenuBarControl.menutype.settings);
            ClosableTab ct = MainViewModel.thisInstance.getTabIfAvailable(ClosableTab.menuType.settings);
            if(ct != null) {
                MainViewModel.thisInstance.selectItem(ct);
            } else {
                MainViewModel.thisInstance.AddItem(L.G("General.settings"), ClosableTab.menuType.settings, null, true);
            }
        }

        /// <summary>
        /// The sign-off button. Passwords are cleared first, then all
        /// tabs are closed and only the main tab is reopened.
        /// </summary>
        private void MenuSignOffUser_Click(object sender, RoutedEventArgs e) {
            SecureContainer.ClearPasswords();
            MainViewModel.thisInstance.CloseAllTabs(false);
            // The main tab is added after CloseAllTabs, so it is the only tab left open.
            MainViewModel.thisInstance.AddItem(L.G("BankingBrowser.mainsite"), ClosableTab.menuType.BankingBrowserMainTab, null, false);
        }

        /// <summary>
        /// Hides no menu, unlike the other handlers; it reopens the main tab if that tab was
        /// closed.
        /// </summary>
        private void MenuLoadHome_Click(object sender, RoutedEventArgs e) {
            TabView tv = MainViewModel.thisInstance.getTabViewIfAvailable(ClosableTab.menuType.BankingBrowserMainTab);
            if(tv != null) {
                MainViewModel.thisInstance.selectItem(tv.theTab);
            } else {
                MainViewModel.thisInstance.AddItem(L.G("BankingBrowser.mainsite"), ClosableTab.menuType.BankingBrowserMainTab, null, false);
            }
        }

        /// <summary>
        /// Hides the settings menu, then shows the add-sites tab, creating one if none exists.
        /// </summary>
        private void MenuOpenAddNewBankingSites_Click(object sender, RoutedEventArgs e) {
            MenuBarControl.hideMenus(MenuBarControl.menutype.settings);
            TabView tv = MainViewModel.thisInstance.getTabViewIfAvailable(ClosableTab.menuType.BankingBrowserAddServer);
            if(tv != null) {
                MainViewModel.thisInstance.selectItem(tv.theTab);
            } else {
                MainViewModel.thisInstance.AddItem(L.G("BankingBrowser.Addnewbookmarks"), ClosableTab.menuType.BankingBrowserAddServer, null, false);
            }
        }

        /// <summary>
        /// Same pattern for the whitelist tab.
        /// </summary>
        private void WhiteList_Click(object sender, RoutedEventArgs e) {
            MenuBarControl.hideMenus(MenuBarControl.menutype.settings);
            ClosableTab ct = MainViewModel.thisInstance.getTabIfAvailable(ClosableTab.menuType.whiteList);
            if(ct != null) {
                MainViewModel.thisInstance.selectItem(ct);
            } else {
                MainViewModel.thisInstance.AddItem(L.G("BankingBrowser.whitelist"), ClosableTab.menuType.whiteList, null, false);
            }
        }
    }
}
