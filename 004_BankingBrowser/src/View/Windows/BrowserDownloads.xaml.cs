/*
 * Shows the secure downloads held in Global.secureDownloads as a list of SecureDownloadControl
 * entries. The list is filled once in the constructor and then kept current by three static
 * InterCommunication events. Each handler does its list work through the UI dispatcher. Because
 * the events are static, Dispose must be called to detach the handlers before the control is
 * dropped.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AbLanguage;
using BankingBrowser.Helper;
using BankingBrowser.Helper.Downloads;
using LanleTor.BaseObjects;
using LanleTor.Downloads;
using BankingBrowser.View.Controls.CloasableTab;

namespace BankingBrowser.View.Windows {
	/// <summary>
	/// Interaktionslogik für BrowserDownloads.xaml
	/// </summary>
	public partial class BrowserDownloads : UserControl {


		/// <summary>
		/// Builds one black SecureDownloadControl for each stored download, in the dictionary's
		/// value order.
		/// </summary>
		public BrowserDownloads(string name, ClosableTab.menuType type, ClosableTab theTab, string url = null) {

			InitializeComponent();
			this.menuBar.activatOnlyUrlText();

            this.menuBar.setUnsetBankingMode(Global.bankingMode, true);

            this.DownloadBox.Visibility = this.Visibility;

            this.CompleteDownloadsList.Items.Clear();
            foreach (SecureDownload sd in Global.secureDownloads.GetDownloads().Values)
            {
                SecureDownloadControl sc = new SecureDownloadControl(sd);
                sc.SetColor(System.Windows.Media.Brushes.Black);
                this.CompleteDownloadsList.Items.Add(sc);
            }

            InterCommunication.DownloadAlarm += BrowserDownloadHandler_Alarm;
            InterCommunication.DownloadAdded += BrowserDownloadHandler_DownloadAdded;
            InterCommunication.DownloadDeleted += BrowserDownloadHandler_DownloadDeleted;
        }


        /// <summary>
        /// Passes no download, so refreshDownloads only checks whether the list's size still
        /// matches the store.
        /// </summary>
        private void BrowserDownloadHandler_DownloadDeleted(object sender, object e)
        {
            refreshDownloads();
        }
        

		/// <summary>
		/// The event argument is cast to SecureDownload; any other type makes the cast throw.
		/// </summary>
		private void BrowserDownloadHandler_Alarm(object sender, object e)
        {
            SecureDownload sd = (SecureDownload)e;
            refreshDownloads(sd);
        }
        
        /// <summary>
        /// Runs through Dispatcher.Invoke because the list belongs to the UI thread. With no
        /// download given, the list is rebuilt only when the counts differ; e.g. 4 shown and 3
        /// stored gives a clear and 3 new entries. Same-sized but different contents are left as
        /// they are. With a download given, only the entry with the same id is refreshed, and
        /// nothing happens if none matches.
        /// </summary>
        private void refreshDownloads(SecureDownload sd = null)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (Global.secureDownloads.GetDownloads() != null)
                {
                    if (sd == null)
                    {
                        if (Global.secureDownloads.GetDownloads().Count != this.CompleteDownloadsList.Items.Count)
                        {
                            this.CompleteDownloadsList.Items.Clear();

                            foreach (SecureDownload sd_ in Global.secureDownloads.GetDownloads().Values)
                            {
                                SecureDownloadControl sc = new SecureDownloadControl(sd_);
                                sc.SetColor(System.Windows.Media.Brushes.Black);
                                this.CompleteDownloadsList.Items.Add(sc);
                            }
                        }
                    }
                    else
                    {
                        // Every item is cast to SecureDownloadControl, so the list must hold only
                        // those.
                        foreach (SecureDownloadControl sdc in this.CompleteDownloadsList.Items)
                        {
                            if (sdc.secureDownload.id.Equals(sd.id))
                            {
                                sdc.Refresh();
                                break;
                            }

                        }

                    }
                }
            });
        }

		/// <summary>
		/// Skips the add when an entry with the same id is already listed, so a repeated event does
		/// not duplicate it.
		/// </summary>
		private void BrowserDownloadHandler_DownloadAdded(object sender, object e)
        {
            SecureDownload sd = (SecureDownload)e;
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (!this.CompleteDownloadsList.Items.OfType<SecureDownloadControl>().Any(c => c.secureDownload.id.Equals(sd.id)))
                {
                    var element = new SecureDownloadControl(sd);
                    element.SetColor(System.Windows.Media.Brushes.Black);
                    this.CompleteDownloadsList.Items.Add(element);
                }
            });
        }



        /// <summary>
        /// Each step has its own try, so a failure in one does not leave the other handlers
        /// attached.
        /// </summary>
        public void Dispose()
        {
            try
            {
                InterCommunication.DownloadAlarm -= BrowserDownloadHandler_Alarm;
            }
            catch (Exception ex)
            {

            }
            try
            {
                InterCommunication.DownloadAdded -= BrowserDownloadHandler_DownloadAdded;
            }
            catch (Exception ex)
            {

            }
            try
            {
                InterCommunication.DownloadDeleted -= BrowserDownloadHandler_DownloadDeleted;
            }
            catch (Exception ex)
            {

            }
            try
            {
                this.CompleteDownloadsList.Items.Clear();
            }
            catch (Exception ex)
            {

            }
        }
    }
}
