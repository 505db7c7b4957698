using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AlbeLix.ViewModels;
using BankingBrowser.Helper;
using BankingBrowser.View.Controls;
using BankingBrowser.View.Controls.CloasableTab;
using BankingBrowser.View.Windows;
using BankingBrowser.ViewModel.Commands;
using LanleTor;
using LanleTor.CommunicationHandling;
using LanleTor.Favorites;

namespace BankingBrowser.ViewModel.ViewModels {
    /// <summary>
    /// Owns the tabs of the main window. Web tabs live in BrowserSubProcess, so opening,
    /// selecting and closing them is mirrored there by their id.
    /// </summary>
    public class MainViewModel : BaseViewModel {
        public static MainViewModel thisInstance;

        public ObservableCollection<ClosableTab> Items { get; } = new ObservableCollection<ClosableTab>();

        public ICommand MinimizeCommand { get; } = new MinimizeApplicationCommand();
        public ICommand ToggleSizeCommand { get; } = new ToggleApplicationSizeCommand();
        public ICommand CloseCommand { get; } = new CloseApplicationCommand();
        public ICommand ShowCommand { get; } = new ShowApplicationCommand();

        private ClosableTab _selectedItem;
        /// <summary>
        /// Bound to the tab control. Setting it closes the open menus; a change selects a web tab
        /// in BrowserSubProcess and shows or hides its window.
        /// </summary>
        public ClosableTab SelectedItem {
            get => _selectedItem;
            set {
                MenuBarControl.hideMenus(MenuBarControl.menutype.none);
                if (!SetProperty(ref _selectedItem, value, nameof(SelectedItem)) || value == null)
                    return;
                if (IsWebTab(value))
                    SendToForms(EventHandlingObject.EventType.settab, new Dictionary<string, object> { { "tabid", value.id } });
                MainWindow.thisInstance?.updateForms();
            }
        }

        /// <summary>
        /// Set before the first tab is built: every tab view's constructor reaches back here.
        /// </summary>
        public MainViewModel() {
            thisInstance = this;
            AddItem(L.G("BankingBrowser.mainsite"), ClosableTab.menuType.BankingBrowserMainTab, null, false);
        }

        public static bool IsWebTab(ClosableTab tab) {
            return tab != null && (tab.type == ClosableTab.menuType.none || tab.type == ClosableTab.menuType.process);
        }

        public static void SendToForms(EventHandlingObject.EventType type, Dictionary<string, object> keyValues = null) {
            InterCommunication.GetInstance().SendMessage(InterCommunication.ChannelFORMS, new EventHandlingObject(type, keyValues ?? new Dictionary<string, object>()));
        }

        /// <summary>
        /// Adds a tab with the content its type calls for. A web tab made here is opened in
        /// BrowserSubProcess too (its url in the code page that side reads it back from); one that
        /// BrowserSubProcess made (createdByForms) keeps its id.
        /// </summary>
        public ClosableTab AddItem(string title, ClosableTab.menuType type, string url, bool stayStill, bool createdByForms = false, string id = null, bool select = true) {
            ClosableTab tab = new ClosableTab(t => CloseTab(t), type, stayStill, url);
            if (id != null)
                tab.id = id;
            tab.TabText = title ?? "";
            tab.Content = CreateContent(title, type, tab, url);
            tab.setCloseavailable(type != ClosableTab.menuType.BankingBrowserMainTab);
            Items.Add(tab);
            if (IsWebTab(tab) && !createdByForms) {
                SendToForms(EventHandlingObject.EventType.newtab, new Dictionary<string, object> {
                    { "type", "web" }, { "url", InterCommunication.ToFormsUrl(url) }, { "tabid", tab.id }, { "select", select } });
            }
            if (select)
                SelectedItem = tab;
            return tab;
        }

        private static object CreateContent(string title, ClosableTab.menuType type, ClosableTab tab, string url) {
            switch (type) {
                case ClosableTab.menuType.CefWPFIntegratedTab:
                    return new CefBrowserTabView(title, type, tab, url);
                case ClosableTab.menuType.downloads:
                    return new BrowserDownloads(title, type, tab, url);
                case ClosableTab.menuType.settings:
                    return new BrowserSettings();
                case ClosableTab.menuType.whiteList:
                    return new BrowserWhiteList();
                case ClosableTab.menuType.BankingBrowserMainTab:
                case ClosableTab.menuType.BankingBrowserAddServer:
                    return new TabView(type, tab);
                default:
                    return new BrowserTabView(title, type, tab, url);
            }
        }

        /// <summary>
        /// Removes the tab, disposes its content and, for a web tab closed here, closes it in
        /// BrowserSubProcess as well.
        /// </summary>
        public void CloseTab(ClosableTab tab, bool sendToForms = true) {
            int index = Items.IndexOf(tab);
            if (index < 0)
                return;
            Items.Remove(tab);
            if ((SelectedItem == tab || SelectedItem == null) && Items.Count > 0)
                SelectedItem = Items[System.Math.Max(0, index - 1)];
            if (IsWebTab(tab) && sendToForms) {
                SendToForms(EventHandlingObject.EventType.closetab, new Dictionary<string, object> {
                    { "tabid", tab.id }, { "selectinstead", SelectedItem != null ? SelectedItem.id : "" } });
            }
            switch (tab.Content) {
                case BrowserTabView v: v.Dispose(); break;
                case CefBrowserTabView v: v.Dispose(); break;
                case BrowserDownloads v: v.Dispose(); break;
                case BrowserSettings v: v.Dispose(); break;
                case TabView v: v.Dispose(); break;
            }
            tab.Dispose();
        }

        /// <summary>
        /// Closes every tab; with keepMainTab the main tab stays.
        /// </summary>
        public void CloseAllTabs(bool keepMainTab) {
            foreach (ClosableTab tab in Items.ToList()) {
                if (!keepMainTab || tab.type != ClosableTab.menuType.BankingBrowserMainTab)
                    CloseTab(tab);
            }
        }

        public void selectItem(ClosableTab tab) {
            SelectedItem = tab;
        }

        /// <summary>
        /// Every tab view holds its menu bar under the name menuBar.
        /// </summary>
        public MenuBarControl getMenuBar(ClosableTab tab) {
            return (MenuBarControl)((FrameworkElement)tab.Content).FindName("menuBar");
        }

        public ClosableTab getTabIfAvailable(ClosableTab.menuType type) {
            return Items.FirstOrDefault(t => t.type == type);
        }

        public ClosableTab getTabById(string id) {
            return Items.FirstOrDefault(t => t.id == id);
        }

        /// <summary>
        /// The first TabView of the given type, or of any type when type is null.
        /// </summary>
        public TabView getTabViewIfAvailable(ClosableTab.menuType? type) {
            return Items.Where(t => type == null || t.type == type).Select(t => t.Content).OfType<TabView>().FirstOrDefault();
        }

        /// <summary>
        /// Colours the bookmark when the URL is a favorite, and the fish when the URL looks like
        /// a copy of a known banking site.
        /// </summary>
        public void setFavoriteIfUrlIsKnownAndSetMalwareOrNot(string url, MenuBarControl menu) {
            menu.setFavoriteAsKnown(FavoritesManager.GetFavorites().Any(f => f.url == url));
            menu.setIsPossibleMalware(GeneralHelper.UrlIsSafe(url) == GeneralHelper.sitetype.verydangerous);
        }
    }
}
