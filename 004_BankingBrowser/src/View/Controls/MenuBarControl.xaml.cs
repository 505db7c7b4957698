/*
 * Code-behind for a browser toolbar control holding the URL box, navigation buttons, a
 * banking-mode switch, tool buttons and three popup menus for downloads, settings and favorites.
 * Navigation requests go through InterCommunication messages. Tab decisions read and change
 * MainViewModel.thisInstance, whose SelectedItem counts as the current tab. The three popup
 * windows and the hide lock are static, so every instance of this control shares them and must
 * close the others through hideMenus before opening one. Pressing Enter in the URL box is split
 * across KeyDown and KeyUp, which share the enterpressed flag.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using LanleTor;
using LanleTor.Helper;
using LanleTor.BaseObjects;
using BankingBrowser.View.Controls.MenuBars;
using BankingBrowser.ViewModel.ViewModels;
using BankingBrowser.View.Windows;
using BankingBrowser.Helper;
using LanleTor.Favorites;
using System.Windows.Media.Animation;
using LanleTor.CommunicationHandling;
using BankingBrowser.View.Controls.CloasableTab;

namespace BankingBrowser.View.Controls
{
    /// <summary>
    /// Interaktionslogik für MenuBarControl.xaml
    /// </summary>
    public partial class MenuBarControl : UserControl
    {
        /// <summary>
        /// Static popup windows shared by every MenuBarControl instance; opening a menu from any
        /// instance moves and shows these same three windows.
        /// </summary>
        public static DownloadsMenuBar downloadsMenuBar = new DownloadsMenuBar();
        public static SettingsMenuBar settingsMenuBar = new SettingsMenuBar();
        public static FavoritesMenuBar favoritesMenuBar = new FavoritesMenuBar();
        /// <summary>
        /// Set by the first instance's constructor and never reset here, so the shared windows are
        /// shown and hidden only once per process.
        /// </summary>
        public static bool initialized = false;
        /// <summary>
        /// Values passed to hideMenus name the one menu to leave open; none hides all three, and
        /// proxy matches none of its checks, so it acts like none.
        /// </summary>
        public enum menutype { favorites, downloads, settings, proxy, none };
        private static bool focus = false;
        /// <summary>
        /// Taken only with Monitor.TryEnter in hideMenus, so a call made while another thread holds
        /// it does nothing instead of waiting.
        /// </summary>
        private static readonly object hidemenulock = new object();
        private static readonly object favsendlock = new object();
        public static bool menuchange = false;
        public static readonly object openmenulock = new object();
        private static readonly object enterlock = new object();
        private volatile bool quit = false;

        public void Dispose()
        {
            quit = true;
        }

        /// <summary>
        /// Set by TextBox_KeyDown on the first Return and cleared by TextBox_KeyUp after
        /// navigating, so key repeat while Return is held still gives one navigation per release.
        /// </summary>
        private bool enterpressed = false;

        public MenuBarControl()
        {
            InitializeComponent();
            
            // Showing each shared window once gives it a layout, so the ActualWidth values used in
            // the positioning formulas are set before the first menu click; hideMenus(none) then
            // closes all three.
            if (!initialized)
            {
                initialized = true;
                downloadsMenuBar.Show();
                settingsMenuBar.Show();
                favoritesMenuBar.Show();

                hideMenus(menutype.none);
            }
            // Each new instance starts with the indicator in its not-malware colour and tooltip.
            setIsPossibleMalware(false);
        }

        /// <summary>
        /// May return null when no tab is selected; showReloadButton checks for that before using
        /// the result.
        /// </summary>
        private BankingBrowser.View.Controls.CloasableTab.ClosableTab getCurrentTab()
        {
            return BankingBrowser.ViewModel.ViewModels.MainViewModel.thisInstance.SelectedItem;
        }

        /// <summary>
        /// Stop before Begin restarts the storyboard from its start even if it is already running;
        /// false only stops it, as showOrHideDownloadOverview does when the downloads menu is
        /// opened by a click.
        /// </summary>
        public void setDownloadBlinkAnimation(bool isTrue)
        {
            Storyboard blinks = (Storyboard)FindResource("blinkanimation");
            if (isTrue)
            {
                blinks.Stop();
                blinks.Begin();
            }
            else
            {
                blinks.Stop();
            }
        }

        /// <summary>
        /// IsMalware.Color takes a hex string here, while the banking-mode icons further down take
        /// a brush from GraphicsHelper.HexToBrush.
        /// </summary>
        public void setIsPossibleMalware(bool isPossibleMalware)
        {
            if (isPossibleMalware)
            {
                this.IsMalware.Color = "#fe2d34";
                this.IsMalware.ToolTip = BankingBrowser.Helper.L.G("BankingBrowser.ismalware");
            }else
            {
                this.IsMalware.Color = "#08cc97";
                this.IsMalware.ToolTip = BankingBrowser.Helper.L.G("BankingBrowser.isnotmalware");
            }
        }

        /// <summary>
        /// Same restart logic for "blinkanimation2" on the favorites button; SaveFavorite_Click
        /// starts it after a successful add and loadFavoritedMenu stops it each time it runs.
        /// </summary>
        public void setFavoritesBlinkAnimation(bool isTrue)
        {
            Storyboard blinks = (Storyboard)FindResource("blinkanimation2");
            if (isTrue)
            {
                blinks.Stop();
                blinks.Begin();
            }
            else
            {
                blinks.Stop();
            }
        }

        /// <summary>
        /// Returns null when no tab is selected, the tab has no content, or the content's runtime
        /// type is not exactly BrowserTabView; comparing types with Equals does not match
        /// subclasses.
        /// </summary>
        public BankingBrowser.View.Windows.BrowserTabView getCurrentBrowserTabView()
        {
            if (BankingBrowser.ViewModel.ViewModels.MainViewModel.thisInstance.SelectedItem != null)
            {
                if (BankingBrowser.ViewModel.ViewModels.MainViewModel.thisInstance.SelectedItem.Content != null)
                {
                    if (BankingBrowser.ViewModel.ViewModels.MainViewModel.thisInstance.SelectedItem.Content.GetType().Equals(typeof(BankingBrowser.View.Windows.BrowserTabView)))
                    {
                        return (BankingBrowser.View.Windows.BrowserTabView)BankingBrowser.ViewModel.ViewModels.MainViewModel.thisInstance.SelectedItem.Content;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Marshals onto the application dispatcher with Invoke, so it can be called from any
        /// thread and returns only after the bookmark colour has been set.
        /// </summary>
        public void setFavoriteAsKnown(bool isFavorite)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (isFavorite)
                {
                    this.bookmark.Color = "#4955ee";
                }
                else
                {
                    this.bookmark.Color = "#292927";

                }
            });
        }

        /// <summary>
        /// Nothing happens when no tab is selected or its url is null; otherwise the tab text and
        /// url become a Favorite.
        /// </summary>
        private void SaveFavorite_Click(object sender, RoutedEventArgs e)
        {
            if (BankingBrowser.ViewModel.ViewModels.MainViewModel.thisInstance.SelectedItem != null)
            {
                string givenurl = BankingBrowser.ViewModel.ViewModels.MainViewModel.thisInstance.SelectedItem.url;
                if (givenurl == null)
                    return;

                // Only the sitetype safe counts as safe; every other result of UrlIsSafe makes the
                // third Favorite argument true.
                bool issafe = GeneralHelper.UrlIsSafe(givenurl) == LanleTor.GeneralHelper.sitetype.safe;
                Favorite tofav = new Favorite(BankingBrowser.ViewModel.ViewModels.MainViewModel.thisInstance.SelectedItem.TabText, givenurl, !issafe);

                // When AddFavorite returns false the bookmark colour and blink stay as they were,
                // but the favorite box below is still reset.
                bool added = FavoritesManager.AddFavorite(tofav);
                if (added)
                {
                    setFavoriteAsKnown(true);
                    setFavoritesBlinkAnimation(true);
                }

                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Runs whether or not the favorite was added, setting the box on the
                    // TabView.thisInstance singleton to 0.
                    BankingBrowser.View.Windows.TabView.thisInstance.setFavoriteBox(0);

                });
            };
        }

        /// <summary>
        /// Reuses an existing main tab if getTabViewIfAvailable finds one, so repeated Home clicks
        /// do not open duplicates; a new main tab is added only when it returns null.
        /// </summary>
        private void browser_home_Click(object sender, RoutedEventArgs e)
        {
            hideMenus(menutype.none);

            BankingBrowser.View.Windows.TabView bankingmodeTab = BankingBrowser.ViewModel.ViewModels.MainViewModel.thisInstance.getTabViewIfAvailable(CloasableTab.ClosableTab.menuType.BankingBrowserMainTab);
            if (bankingmodeTab != null)
            {
                BankingBrowser.ViewModel.ViewModels.MainViewModel.thisInstance.selectItem(bankingmodeTab.theTab);
            }
            else
            {
                BankingBrowser.ViewModel.ViewModels.MainViewModel.thisInstance.AddItem(BankingBrowser.Helper.L.G("BankingBrowser.mainsite"), CloasableTab.ClosableTab.menuType.BankingBrowserMainTab, null, false);
            }
        }
        /// <summary>
        /// true shows reload and hides stop, and turns the tab's loading animation off; false does
        /// the reverse. tab defaults to the current tab when omitted, and both branches run through
        /// Dispatcher.Invoke so background threads may call this.
        /// </summary>
        public void showReloadButton(bool show, BankingBrowser.View.Controls.CloasableTab.ClosableTab tab=null)
        {
            if (show)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        browser_stop_loading.Visibility = Visibility.Collapsed;
                        browser_reload.Visibility = Visibility.Visible;
                        if (tab==null)
                            tab = getCurrentTab();
                        if (tab != null)
                            tab.setLoadingAnimationVisibile(false);
                    }catch(Exception ex)
                    {

                    }
                    
                });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        browser_reload.Visibility = Visibility.Collapsed;
                        browser_stop_loading.Visibility = Visibility.Visible;
                        if (tab == null)
                            tab = getCurrentTab();
                        if (tab != null)
                            tab.setLoadingAnimationVisibile(true);
                    }catch(Exception ex)
                    {

                    }

                });
            }

        }
        
        /// <summary>
        /// Reload sends the text currently in the URL box as a load request rather than a separate
        /// reload event, then clears the selected tab's stayStill flag, as the other load paths do.
        /// </summary>
        private void browser_reload_Click(object sender, RoutedEventArgs e)
        {
            hideMenus(menutype.none);

            BankingBrowser.Helper.InterCommunication.GetInstance().SendMessageLoadUrl(UrlText);
            BankingBrowser.ViewModel.ViewModels.MainViewModel.thisInstance.SelectedItem.stayStill = false;
        }

        private void browser_stop_loading_Click(object sender, RoutedEventArgs e)
        {
            hideMenus(menutype.none);
            // Stop, forward and back are sent as event types on the ChannelFORMS channel; each
            // handler first closes any open popup menu.
            BankingBrowser.Helper.InterCommunication.GetInstance().SendMessage(BankingBrowser.Helper.InterCommunication.ChannelFORMS, EventHandlingObject.EventType.stop);
        }

        private void browser_forward_Click(object sender, RoutedEventArgs e)
        {
            hideMenus(menutype.none);
            BankingBrowser.Helper.InterCommunication.GetInstance().SendMessage(BankingBrowser.Helper.InterCommunication.ChannelFORMS, EventHandlingObject.EventType.forward);
        }

        private void browser_back_Click(object sender, RoutedEventArgs e)
        {
            hideMenus(menutype.none);
            BankingBrowser.Helper.InterCommunication.GetInstance().SendMessage(BankingBrowser.Helper.InterCommunication.ChannelFORMS, EventHandlingObject.EventType.back);
        }

        /// <summary>
        /// Static so any instance can close the shared popups. Off the UI thread the hides run
        /// through Dispatcher.Invoke, which blocks until they finish, so the lock stays held until
        /// all hiding is done.
        /// </summary>
        public static void hideMenus(menutype except)
        {
            if (Monitor.TryEnter(hidemenulock))
            {
                if(!Application.Current.Dispatcher.CheckAccess())
                {

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (except != menutype.downloads)
                            downloadsMenuBar.Hide();

                        if (except != menutype.settings)
                            settingsMenuBar.Hide();

                        if (except != menutype.favorites)
                            favoritesMenuBar.Hide();
                    });
                }else
                {

                    if (except != menutype.downloads)
                        downloadsMenuBar.Hide();

                    if (except != menutype.settings)
                        settingsMenuBar.Hide();

                    if (except != menutype.favorites)
                        favoritesMenuBar.Hide();

                }


                Monitor.Exit(hidemenulock);

            }
        }
        /// <summary>
        /// Toggle: when the favorites menu is visible and force is false it is hidden; otherwise
        /// the other two menus are closed and this one is placed, reloaded and shown, so force true
        /// always leaves it open.
        /// </summary>
        public void loadFavoritedMenu(bool force)
        {
            setFavoritesBlinkAnimation(false);
            if (favoritesMenuBar.Visibility == Visibility.Visible && !force)
            {
                favoritesMenuBar.Hide();
            }
            else
            {

                hideMenus(menutype.favorites);
                Point p = FavoritesMenu.PointToScreen(new Point(0, 0));

                LanleTor.GeneralHelper.GetWindoLocationAndSize(MainWindow.thisInstance.windowHandle);


                // Right-aligns the popup against the main window's right edge; for example Left
                // 100, Width 1200, SettingsMenu 40, PrintButton 30 and a menu width of 312 give
                // 100 + 1200 - (20 + 30 + 300 + 56) = 894.
                favoritesMenuBar.Left = MainWindow.thisInstance.Left
                    +
                    MainWindow.thisInstance.Width
                    -
                    (
                        SettingsMenu.ActualWidth / 2
                        + PrintButton.ActualWidth
                        + (favoritesMenuBar.ActualWidth - 12)
                        + 56
                    );//56 is the difference to the actual boarder)

                // All three popups use the same vertical placement: the main window's top plus
                // BaseGlobal.topAdditionWPF.
                favoritesMenuBar.Top = MainWindow.thisInstance.Top + BaseGlobal.topAdditionWPF;
                // loadList runs before Show so favorites saved since the menu last opened appear
                // in it.
                favoritesMenuBar.loadList();
                favoritesMenuBar.Show();

            }
        }       

        private void FavoritesMenu_Click(object sender, RoutedEventArgs e)
        {
            loadFavoritedMenu(false);
        }

        private void DownloadMenu_Click(object sender, RoutedEventArgs e)
        {
            showOrHideDownloadOverview(false);
        }

        public void showLockSymbol()
        {
            lockSymbol.Visibility = Visibility.Visible;
            lockSymbol_negative.Visibility = Visibility.Collapsed;
        }
        public void showLockSymbol_negative()
        {
            lockSymbol.Visibility = Visibility.Collapsed;
            lockSymbol_negative.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Toggles through Visibility Hidden/Visible instead of Hide/Show. With forceView true, an
        /// already visible menu stays open and an opening menu keeps the download blink running;
        /// with false, both a closing and an opening click stop it.
        /// </summary>
        public void showOrHideDownloadOverview(bool forceView=false)
        {
            if (downloadsMenuBar.Visibility == Visibility.Visible)
            {
                if (!forceView)
                {
                    downloadsMenuBar.Visibility = Visibility.Hidden;
                    setDownloadBlinkAnimation(false);
                }
            }else
            {
                // Passing none also hides downloads, which is harmless here because this branch
                // runs only when it is not visible.
                hideMenus(menutype.none);

                LanleTor.GeneralHelper.GetWindoLocationAndSize(MainWindow.thisInstance.windowHandle);

                // Same right-aligned formula as favorites with 28 instead of 56; for example Left
                // 100, Width 1200, 40, 30 and a menu width of 412 give 100 + 1200 - (20 + 30 + 400
                // + 28) = 822.
                downloadsMenuBar.Left = MainWindow.thisInstance.Left
                    +
                    MainWindow.thisInstance.Width
                    -
                    (
                        SettingsMenu.ActualWidth / 2
                        + PrintButton.ActualWidth
                        + (downloadsMenuBar.ActualWidth-12)
                        +28
                    );//28 is the difference to the actual boarder)

                downloadsMenuBar.Top = MainWindow.thisInstance.Top + BaseGlobal.topAdditionWPF;
                downloadsMenuBar.Topmost = true;
                // The list is refreshed before the window becomes visible, so it opens with
                // current entries.
                downloadsMenuBar.refreshDownloadList(null, 0);

                downloadsMenuBar.Visibility = Visibility.Visible;

                if (!forceView)
                {
                    setDownloadBlinkAnimation(false);
                }
            }
        }

        /// <summary>
        /// Toggles the settings menu; the opening branch goes through Dispatcher.Invoke, which runs
        /// at once when already on the UI thread.
        /// </summary>
        private void SettingsMenu_Click(object sender, RoutedEventArgs e)
        {
            if (settingsMenuBar.Visibility == Visibility.Visible)
            {
                settingsMenuBar.Hide();
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    hideMenus(menutype.settings);


                    LanleTor.GeneralHelper.GetWindoLocationAndSize(MainWindow.thisInstance.windowHandle);

                    // Leaves out the print button and the fixed offset the other menus use; for
                    // example Left 100, Width 1200, SettingsMenu 40 and a menu width of 212 give
                    // 100 + 1200 - (20 + 200) = 1080.
                    settingsMenuBar.Left = MainWindow.thisInstance.Left
                        +
                        MainWindow.thisInstance.Width
                        -
                        (
                            SettingsMenu.ActualWidth / 2
                            + (settingsMenuBar.ActualWidth - 12)
                        );

                    settingsMenuBar.Top = MainWindow.thisInstance.Top + BaseGlobal.topAdditionWPF;
                    settingsMenuBar.Show();
                });
            }
        }

        /// <summary>
        /// hideMenus(downloads) closes the other two popups but leaves the downloads popup open
        /// while switching to the downloads tab.
        /// </summary>
        private void showAllDownloads_Click(object sender, RoutedEventArgs e)
        {
            hideMenus(menutype.downloads);

            // Each item in Items is cast to ClosableTab; the first downloads tab found is selected
            // and the method returns, and a new one is added only if none exists.
            foreach (Object o in BankingBrowser.ViewModel.ViewModels.MainViewModel.thisInstance.Items)
            {
                if (((BankingBrowser.View.Controls.CloasableTab.ClosableTab)o).type == CloasableTab.ClosableTab.menuType.downloads)
                {
                    BankingBrowser.ViewModel.ViewModels.MainViewModel.thisInstance.selectItem((BankingBrowser.View.Controls.CloasableTab.ClosableTab)o);
                    return;
                }
            }

            BankingBrowser.ViewModel.ViewModels.MainViewModel.thisInstance.AddItem(BankingBrowser.Helper.L.G("General.Downloads"), CloasableTab.ClosableTab.menuType.downloads, null, true);
        }

        /// <summary>
        /// Marks Return as handled so the TextBox does not process it; navigation waits for the
        /// matching KeyUp.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            lock (enterlock)
            {
                if (enterpressed == false && e.Key == Key.Return)
                {
                    enterpressed = true;
                    e.Handled = true;
                }
            }
        }

        public string UrlText {
            get
            { 
                _urlText = UrlTextBox.Text;
                return _urlText;
            }
            set
            {
                _urlText = value;
                UrlTextBox.Text = value;
                MainViewModel.thisInstance.setFavoriteIfUrlIsKnownAndSetMalwareOrNot(value, this);
                if(value.ToLower().StartsWith("https"))
                showLockSymbol();
                else
                showLockSymbol_negative();
            }
        }

        private string _urlText = "";

        private IntPtr windowHandle = IntPtr.Zero;

        public void focusAnmdSelectAllForUrlText()
        {
            UrlTextBox.Focus();
            UrlTextBox.SelectAll();
        }

        public void setEnableStateUrlText(bool enabled)
        {
            UrlTextBox.IsEnabled = enabled;
        }

        /// <summary>
        /// Enables both item panels and the URL box but disables every navigation button, Home
        /// included.
        /// </summary>
        public void activatOnlyUrlText()
        {
            this.MenuItems.IsEnabled = true;
            this.BrowserItems.IsEnabled = true;
            setEnableStateUrlText(true);
            this.browser_back.IsEnabled = false;
            this.browser_forward.IsEnabled = false;
            this.browser_home.IsEnabled = false;
            this.browser_reload.IsEnabled = false;
            this.browser_stop_loading.IsEnabled = false;

        }

        /// <summary>
        /// The opposite split: the MenuItems panel and the URL box are disabled while back,
        /// forward, reload and stop are enabled; Home stays disabled in both modes.
        /// </summary>
        public void activatOnlyNavigationButtons()
        {
            this.MenuItems.IsEnabled = false;
            this.BrowserItems.IsEnabled = true;
            setEnableStateUrlText(false);
            this.browser_back.IsEnabled = true;
            this.browser_forward.IsEnabled = true;
            this.browser_home.IsEnabled = false;
            this.browser_reload.IsEnabled = true;
            this.browser_stop_loading.IsEnabled = true;
        }

        /// <summary>
        /// Completes the Enter started in KeyDown. Main, add-server, downloads, whitelist and
        /// settings tabs get the URL opened in a new tab through AddItem; any other tab records
        /// lastEnteredUrl and receives a load request, and its stayStill flag is cleared.
        /// </summary>
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            lock (enterlock)
            {

                if (enterpressed == true && e.Key == Key.Return)
                {
                    // getCurrentTab is called again for each comparison, so every test rereads
                    // SelectedItem.
                    if (getCurrentTab().type == CloasableTab.ClosableTab.menuType.BankingBrowserMainTab
                        ||
                        getCurrentTab().type == CloasableTab.ClosableTab.menuType.BankingBrowserAddServer
                        ||
                        getCurrentTab().type == CloasableTab.ClosableTab.menuType.downloads
                        ||
                        getCurrentTab().type == CloasableTab.ClosableTab.menuType.whiteList
                        ||
                        getCurrentTab().type == CloasableTab.ClosableTab.menuType.settings
                        )
                    {
                        BankingBrowser.ViewModel.ViewModels.MainViewModel.thisInstance.AddItem(UrlText, CloasableTab.ClosableTab.menuType.none, UrlText, true, false);
                    }
                    else
                    {
                        LanleTor.BaseObjects.BaseGlobal.lastEnteredUrl = UrlText;
                        BankingBrowser.Helper.InterCommunication.GetInstance().SendMessageLoadUrl(UrlText);
                        BankingBrowser.ViewModel.ViewModels.MainViewModel.thisInstance.SelectedItem.stayStill = false;
                    }
                    e.Handled = true;
                    enterpressed = false;
            }
            }
        }

        private void UrlText_GotFocus(object sender, RoutedEventArgs e)
        {
            focus = true;
        }

        private void UrlText_LostFocus(object sender, RoutedEventArgs e)
        {
            focus = false;
            // Resetting count lets the first click after the box regains focus select the whole
            // URL again.
            count = 0;
        }

        private int count = 0;

        private void UrlText_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Only the first left-button release after focus selects all text. SelectAll is deferred
        /// 10 ms on a new thread and marshalled back through the dispatcher, so it applies after
        /// the release has been handled; later clicks while focused place the caret normally.
        /// </summary>
        private void UrlText_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (count == 0)
            {
                count++;
                Thread t2 = new Thread(() =>
                {
                    Thread.Sleep(10);
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        UrlTextBox.SelectAll();
                    });
                });
                t2.Start();
            }
        }

        private void UrlText_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            UrlTextBox.SelectAll();

        }

        /// <summary>
        /// The Go button follows the same branching as the Enter key in TextBox_KeyUp.
        /// </summary>
        private void surfto_Click(object sender, RoutedEventArgs e)
        {
            if (getCurrentTab().type == CloasableTab.ClosableTab.menuType.BankingBrowserMainTab
                    ||
                    getCurrentTab().type == CloasableTab.ClosableTab.menuType.BankingBrowserAddServer
                    ||
                    getCurrentTab().type == CloasableTab.ClosableTab.menuType.downloads
                    ||
                    getCurrentTab().type == CloasableTab.ClosableTab.menuType.whiteList
                    ||
                    getCurrentTab().type == CloasableTab.ClosableTab.menuType.settings
                    )
            {
                BankingBrowser.ViewModel.ViewModels.MainViewModel.thisInstance.AddItem(UrlText, CloasableTab.ClosableTab.menuType.none, UrlText, true, false);
            }
            else
            {
                LanleTor.BaseObjects.BaseGlobal.lastEnteredUrl = UrlText;
                BankingBrowser.Helper.InterCommunication.GetInstance().SendMessageLoadUrl(UrlText);
                BankingBrowser.ViewModel.ViewModels.MainViewModel.thisInstance.SelectedItem.stayStill = false;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// displayOnly true updates only this control's icons and text. With false, every other
        /// tab's menu bar is also updated, but with displayOnly true so the loop does not recurse,
        /// and the new state is sent through InterCommunication. bankingModeIcon is made visible
        /// and the CHIP icon collapsed in either case.
        /// </summary>
        public void setUnsetBankingMode(bool status, bool displayOnly=true)
        {
            bankingModeIcon.Visibility = Visibility.Visible;
            CHIP_bankingModeIcon.Visibility = Visibility.Collapsed;
            if (!displayOnly)
            {
                // Walks Items by index and fetches each tab's menu bar through getMenuBar; this
                // instance is skipped because the code below updates it.
                for (int i = 0; i < MainViewModel.thisInstance.Items.Count; i++)
                {
                    BankingBrowser.View.Controls.MenuBarControl menu = MainViewModel.thisInstance.getMenuBar(MainViewModel.thisInstance.Items[i]);
                    if (menu != this)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            menu.setUnsetBankingMode(status, true);
                        });
                    }
                }
            }

            if (status)
            {


                // The global flag is set before the icons change; SetUnsetBankingMode_Click reads
                // it to decide which way to toggle.
                BankingBrowser.Helper.Global.bankingMode = true;

                Application.Current.Dispatcher.Invoke(() =>
                {
                    bankingModeIcon.Color = GraphicsHelper.HexToBrush("#08cc97");
                    CHIP_bankingModeIcon.Color = GraphicsHelper.HexToBrush("#6daa16");
#pragma warning disable CS0618 // Typ oder Element ist veraltet
                    bankingModeText.Text = BankingBrowser.Helper.L.G("General.on", true);
#pragma warning restore CS0618 // Typ oder Element ist veraltet
                    // Only the on branch recolours both lock symbols; the off branch leaves their
                    // colour unchanged.
                    lockSymbol.Color = "#6daa16";
                    lockSymbol_negative.Color = "#6daa16";
                    bankingModeText.Foreground = GraphicsHelper.HexToBrush("#08cc97");
                    // getTabViewIfAvailable is called with null here, and setLogo runs only when
                    // it returns a view.
                    BankingBrowser.View.Windows.TabView bankingmodeTab = BankingBrowser.ViewModel.ViewModels.MainViewModel.thisInstance.getTabViewIfAvailable(null);
                    if (bankingmodeTab != null)
                        bankingmodeTab.setLogo();



                });
                if (!displayOnly)
                {
                    // The state is sent only for the user-initiated call, not for the display-only
                    // updates of other tabs.
                    BankingBrowser.Helper.InterCommunication.GetInstance().SendBankingModeState(true);
                }
            }
            else
            {
                BankingBrowser.Helper.Global.bankingMode = false;

                Application.Current.Dispatcher.Invoke(() =>
                {
                    bankingModeIcon.Color = GraphicsHelper.HexToBrush("#fe2d34");
                    CHIP_bankingModeIcon.Color = GraphicsHelper.HexToBrush("#fe2d34");
#pragma warning disable CS0618 // Typ oder Element ist veraltet
                    bankingModeText.Text = BankingBrowser.Helper.L.G("General.off", true);
#pragma warning restore CS0618 // Typ oder Element ist veraltet
                    bankingModeText.Foreground = GraphicsHelper.HexToBrush("#fe2d34");
                    BankingBrowser.View.Windows.TabView bankingmodeTab = BankingBrowser.ViewModel.ViewModels.MainViewModel.thisInstance.getTabViewIfAvailable(null);
                    if (bankingmodeTab != null)
                        bankingmodeTab.setLogo();
                });
                if (!displayOnly)
                {
                    BankingBrowser.Helper.InterCommunication.GetInstance().SendBankingModeState(false);
                }
            }
    
        }

        /// <summary>
        /// Flips the mode from Global.bankingMode with displayOnly false, so the change spreads to
        /// every tab and is sent out.
        /// </summary>
        private void SetUnsetBankingMode_Click(object sender, RoutedEventArgs e)
        {
            if(BankingBrowser.Helper.Global.bankingMode)
            {
                setUnsetBankingMode(false, false);
            }
            else
            {
                setUnsetBankingMode(true, false);
            }
        }

        private void Keyboard_Click(object sender, RoutedEventArgs e)
        {
            GeneralHelper.OpenOnScreenKeyboard();
        }

        private void PrintButton_Click(object sender, RoutedEventArgs e)
        {
            BankingBrowser.Helper.InterCommunication.GetInstance().SendMessagePrint();
        }

        private void Calculator_Click(object sender, RoutedEventArgs e)
        {
            // Launches by the name "calc" through Process.Start, without a full path.
            System.Diagnostics.Process.Start("calc");
        }


        /// <summary>
        /// Static, so one password generator window is shared by every instance.
        /// </summary>
        private static BankingBrowser.View.Views.PasswordGeneratorView _pwView = null;
        /// <summary>
        /// Reuses the existing window while PresentationSource.FromVisual still finds a source for
        /// it; once it is closed that returns null, and since a closed WPF window cannot be shown
        /// again, a new one is created.
        /// </summary>
        private void PasswordGenerator_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (_pwView==null)
                {
                    CreatePasswordGeneratorWindow();
                }
                else
                {
                    if(PresentationSource.FromVisual(_pwView)==null)
                    {
                        CreatePasswordGeneratorWindow();
                    }
                    else
                    {
                        _pwView.Show();
                    }
                }
            });
        }

        private void CreatePasswordGeneratorWindow()
        {
            _pwView = new View.Views.PasswordGeneratorView();

            // Owning the window to the main window keeps it above that window and minimizes it
            // along with it.
            _pwView.Owner = BankingBrowser.View.Windows.MainWindow.thisInstance;
            _pwView.Show();
        }
    }
}
