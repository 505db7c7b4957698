/*
 * A drop-down window listing the four most recent secure downloads. The constructor subscribes to
 * three static download events on InterCommunication. An added or a deleted download reloads the
 * list, and an alarm swaps in a fresh control for the matching download and then refreshes the
 * shown controls. Every path ends in refreshDownloadList, which toggles the empty-list notice and
 * then either rebuilds or refreshes DownloadsList. Each UI change goes through Dispatcher.Invoke,
 * so the events may arrive on any thread. Dispose must be called to detach the handlers.
 */
namespace BankingBrowser.View.Controls.MenuBars {
    using System.Windows;
    using BankingBrowser.Helper;
    using BankingBrowser.Helper.Downloads;
    using System;
    using LanleTor.Downloads;
    using System.Windows.Controls;
    using System.Windows.Media;
    using BankingBrowser.ViewModel.ViewModels;
    using BankingBrowser.View.Controls.CloasableTab;

    /// <summary>
    /// Interaktionslogik für DownloadsMenuBar.xaml
    /// </summary>
    public partial class DownloadsMenuBar : Window {
        public DownloadsMenuBar() {
            InitializeComponent();
            InterCommunication.DownloadAlarm += BrowserDownloadHandler_Alarm;
            InterCommunication.DownloadAdded += BrowserDownloadHandler_DownloadAdded;
            InterCommunication.DownloadDeleted += BrowserDownloadHandler_DownloadDeleted;
        }

        /// <summary>
        /// Each step has its own try, so one failing unsubscription does not skip the rest; a
        /// static event keeps its subscribers alive until they are removed.
        /// </summary>
        public void Dispose() {
            try {
                InterCommunication.DownloadAlarm -= BrowserDownloadHandler_Alarm;
            } catch(Exception) { }
            try {
                InterCommunication.DownloadAdded -= BrowserDownloadHandler_DownloadAdded;
            } catch(Exception) { }
            try {
                InterCommunication.DownloadDeleted -= BrowserDownloadHandler_DownloadDeleted;
            } catch(Exception) { }
            try {
                this.DownloadsList.Items.Clear();
            } catch(Exception) { }
        }

        private void BrowserDownloadHandler_DownloadDeleted(object sender, object e) {
            // Type 0 with no download: the list is rebuilt from the downloads that remain.
            this.refreshDownloadList(null, 0);
        }

        private void BrowserDownloadHandler_Alarm(object sender, object e) {
            SecureDownload sd = (SecureDownload)e;

            // Invoke is synchronous, so the replacement is in place before refreshDownloadList
            // runs below.
            Application.Current.Dispatcher.Invoke(new Action(()=> {
                for(int i=0;i< this.DownloadsList.Items.Count; i++) {
                    SecureDownloadControl sc = (SecureDownloadControl)this.DownloadsList.Items.GetItemAt(i);
                    // Matches by id; if the download is not among the shown items, nothing is
                    // replaced.
                    if(sc.secureDownload.id.Equals(sd.id)) {
                        this.DownloadsList.Items[i] = new SecureDownloadControl(sd);
                        break;
                    }
                }
            }));
            this.refreshDownloadList(sd,1);
        }

        private void BrowserDownloadHandler_DownloadAdded(object sender, object e) {
            SecureDownload sd = (SecureDownload)e;
            this.refreshDownloadList(sd,2);
        }

        /// <summary>
        /// type 0 (deleted) and 2 (added) rebuild the list, and 1 (alarm) refreshes the shown
        /// controls; any other value refreshes only when sd is among the last four.
        /// </summary>
        public void refreshDownloadList(SecureDownload sd,int type) {
            //sichtbarkeitn anpassen
            Application.Current.Dispatcher.Invoke(new Action(()=> {
                if(Global.secureDownloads.GetDownloads().Count > 0) {
                    this.nodownloads.Visibility = Visibility.Hidden;
                    this.DownloadsList.Visibility = Visibility.Visible;
                } else {
                    this.nodownloads.Visibility = Visibility.Visible;
                    this.DownloadsList.Visibility = Visibility.Hidden;
                }
            }));
            //aktualisieren falls einer der letzten 4 downloads sich geändert hat

            //fals ein neuer dl hinzu kommt der in der liste zu sehen ist updaten
            bool isInList = false;
            int counter = 0;
            if(sd != null) {
                foreach(SecureDownload gsd in Global.secureDownloads.GetDownloads().Values) {
                    // A download counts as one of the last four when its position is at least
                    // Count - 4. With 6 downloads that is positions 2 to 5; with 4 or fewer the
                    // bound is zero or negative, so every download qualifies.
                    if(counter >= Global.secureDownloads.GetDownloads().Count - 4 && gsd.id.Equals(sd.id)) {
                        isInList = true;
                        break;
                    }
                    counter++;
                }
            } else if(Application.Current.Dispatcher.Invoke(() => this.DownloadsList.Items.Count) == 0 && Global.secureDownloads.GetDownloads().Count > 0) {
                isInList = true;
            }
            // Reset because the rebuild below reuses counter with the same last-four rule.
            counter = 0;
            if(type == 0 || type == 2) { //liste neu laden
                Application.Current.Dispatcher.Invoke(new Action(()=> {
                    try {
                        this.DownloadsList.Items.Clear();
                        if(Global.secureDownloads.GetDownloads() != null) {
                            foreach(SecureDownload csd in Global.secureDownloads.GetDownloads().Values) {
                                if(counter >= Global.secureDownloads.GetDownloads().Count - 4) {
                                    SecureDownloadControl sdc = new SecureDownloadControl(csd);
                                    sdc.SetColor(Brushes.White);
                                    this.DownloadsList.Items.Add(sdc);
                                    // Each new control is refreshed once after it is added, so it
                                    // shows the current state.
                                    sdc.Refresh();
                                }
                                counter++;
                            }
                        }

                    } catch(Exception) { }
                }));
            } else {
                if(isInList || type==1) { //falls im zu bearbeiten maximal 4
                    // Enumerates Items on the UI thread, where they are also changed.
                    Application.Current.Dispatcher.Invoke(new Action(()=> {
                        // Type 1 always lands here, even when the alarmed download is not shown.
                        foreach(SecureDownloadControl sdc in this.DownloadsList.Items) {
                            sdc.Refresh();
                        }
                    }));
                }
            }
        }

        private void showAllDownloads_Click(object sender, RoutedEventArgs e) {
            // Hides the downloads menu, then focuses an open downloads tab or opens a new one.
            MenuBarControl.hideMenus(MenuBarControl.menutype.downloads);
            ClosableTab ct = MainViewModel.thisInstance.getTabIfAvailable(ClosableTab.menuType.downloads);
            if(ct != null) {
                MainViewModel.thisInstance.selectItem(ct);
            } else {
                MainViewModel.thisInstance.AddItem(L.G("General.Downloads"), ClosableTab.menuType.downloads, null, true);
            }
        }
    }
}
