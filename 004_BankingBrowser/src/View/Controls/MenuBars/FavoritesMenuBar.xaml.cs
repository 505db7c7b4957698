/*
 * A drop-down window listing the saved favorites, sorted by name or newest creation date depending
 * on App.Settings.sortFavoritesByName. loadList rebuilds everything on the UI thread. It fetches
 * the list from FavoritesManager, sorts it, and creates a FavoriteControl for each entry with its
 * link and close buttons wired to the handlers here. It then shows either the list or the empty
 * notice. The sort buttons change the setting and reload, and removing a favorite also reloads.
 */
namespace BankingBrowser.View.Controls.MenuBars {
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using BankingBrowser.Helper.Favorites;
    using BankingBrowser.View.Controls.CloasableTab;
    using LanleTor.Favorites;
    using BankingBrowser.ViewModel.ViewModels;

    /// <summary>
    /// Interaktionslogik für FavoritesMenuBar.xaml
    /// </summary>
    public partial class FavoritesMenuBar : Window {
        /// <summary>
        /// The last list loaded by loadList; the close handler reads its count afterwards.
        /// </summary>
        private List<Favorite> favs;

        /// <summary>
        /// Sorts favorites without a name first.
        /// </summary>
        private class comparere_name : IComparer<Favorite> {
            public int Compare(Favorite x, Favorite y) {
                // Compares names with the culture-sensitive string.Compare, in ascending order.
                return string.Compare(x.name, y.name);
            }
        }

        private class comparere_date : IComparer<Favorite> {
            public int Compare(Favorite x, Favorite y) {
                // When either date is missing, the pair counts as equal, so their order is not
                // defined.
                if(x.creationDate==null || y.creationDate==null) {
                    return 0;
                }
                // Arguments are reversed so that newer dates sort first.
                return y.creationDate.CompareTo(x.creationDate);
            }
        }

        public FavoritesMenuBar() {
            InitializeComponent();
        }

        public void Dispose() {
            
        }

        public void loadList() {
            Application.Current.Dispatcher.Invoke(new Action(()=> {
                this.favs = FavoritesManager.GetFavorites();
                if (App.Settings.sortFavoritesByName) {
                    this.favs.Sort(new comparere_name());
                } else {
                    this.favs.Sort(new comparere_date());
                }
                // Cleared after the sort, so the old controls and their handlers are dropped
                // before the new ones are added.
                this.FavoritesList.Items.Clear();

                foreach (Favorite f in this.favs) {
                    FavoriteControl fc = new FavoriteControl(f);
                    fc.favoriteLink.Click += favoriteLink_Click;
                    fc.favoriteClose.Click += favoriteClose_Click;
                    this.FavoritesList.Items.Add(fc);
                }
                if(this.favs.Count == 0) {
                    this.FavoritesList.Visibility = Visibility.Hidden;
                    this.nofavorites.Visibility = Visibility.Visible;
                } else {
                    this.FavoritesList.Visibility = Visibility.Visible;
                    this.nofavorites.Visibility = Visibility.Hidden;
                }
            }));
        }

        private void favoriteClose_Click(object sender, RoutedEventArgs e) {
            // The button sits two parents below its FavoriteControl, so this climb depends on that
            // XAML nesting.
            Favorite f1 = (((FrameworkElement)((FrameworkElement)sender).Parent).Parent as FavoriteControl).getFavortie();
            FavoritesManager.RemoveFavorite(f1);
            this.loadList();
            //wenn keine Favoriten vorhanden sind Hinweis einblenden
            if (this.favs.Count == 0) {
                this.FavoritesList.Visibility = Visibility.Hidden;
                this.nofavorites.Visibility = Visibility.Visible;
            }
        }

        private void favoriteLink_Click(object sender, RoutedEventArgs e) {
            FavoriteControl fc = ((FrameworkElement)((FrameworkElement)sender).Parent).Parent as FavoriteControl;
            //öffnet in akutellem Tab
            if(!App.Settings.createNewTabOnFavoriteClick) {
                // Loads the url into the current tab and also puts it into the address text of the
                // selected tab's menu bar.
                Helper.InterCommunication.GetInstance().SendMessageLoadUrl(fc.getFavortie().url);
                MainViewModel.thisInstance.getMenuBar(MainViewModel.thisInstance.SelectedItem).UrlText = fc.getFavortie().url;
            } else { //neuer Tab
                // Opens a new tab titled with the favorite's name.
                MainViewModel.thisInstance.AddItem(fc.getFavortie().name, ClosableTab.menuType.none, fc.getFavortie().url, true, false);
            }
        }

        private void SortbyName_Click(object sender, RoutedEventArgs e) {
            // The choice is stored in App.Settings, so later loadList calls keep the same order.
            App.Settings.sortFavoritesByName = true;
            this.loadList();
        }

        private void SortbyDate_Click(object sender, RoutedEventArgs e) {
            App.Settings.sortFavoritesByName = false;
            this.loadList();
        }
    }
}
