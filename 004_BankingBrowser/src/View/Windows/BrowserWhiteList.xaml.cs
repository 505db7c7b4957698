/*
 * Lists the entries of App.Settings.whiteList in stack1 and lets the user remove single, checked
 * or all entries. Every removal changes both the settings list and the panel, then sends the whole
 * list over InterCommunication so the other side stays in step.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using AlbeLix.Models;
using AbDefault;
using BankingBrowser.Helper;
using BankingBrowser.View.Controls;
using Microsoft.Win32;

namespace BankingBrowser.View.Windows {
	/// <summary>
	/// Interaktionslogik für BrowserWhiteList.xaml
	/// </summary>
	public partial class BrowserWhiteList : UserControl {
		public BrowserWhiteList() {
			InitializeComponent();
			this.menuBar.setUnsetBankingMode(Global.bankingMode, true);
            this.menuBar.activatOnlyUrlText();
            refreshList();
		}

		/// <summary>
		/// The entries are cleared and the list sent only when the dialog reports yes.
		/// </summary>
		public void removeAll() {
			MessageDialog mBoxConfirm =
				new MessageDialog(L.G("General.removeAllQuestion", true), L.G("General.removeAll", true));
			mBoxConfirm.yesClicked += (x, e) => {
				Application.Current.Dispatcher.Invoke(() => {
					stack1.Children.Clear();
					App.Settings.whiteList.Clear();
					InterCommunication.GetInstance().SendWhiteList();
				});
			};
		}

		/// <summary>
		/// Checked entries are collected first, because removing from stack1.Children while
		/// enumerating it would break the loop.
		/// </summary>
		public void deletedSelected() {
			List<WhiteListEntry> l = new List<WhiteListEntry>();
			foreach (WhiteListEntry wle in stack1.Children) {
				if (wle.checkBox.IsChecked.Value) {
					l.Add(wle);
				}
			}
			foreach (WhiteListEntry wle in l) {
				App.Settings.whiteList.Remove(wle);
				stack1.Children.Remove(wle);
			}
			l.Clear();
			InterCommunication.GetInstance().SendWhiteList();
		}

		public void remove(WhiteListEntry wle) {
			stack1.Children.Remove(wle);
			App.Settings.whiteList.Remove(wle);
			InterCommunication.GetInstance().SendWhiteList();
		}

		/// <summary>
		/// Replaces each stored entry with a fresh copy built from the same title, URL, malware
		/// flag and domain. The old entry is detached from its panel and its old click handler
		/// before the copy is stored back at the same index. An empty list hides the selection
		/// buttons and shows the no-entries text.
		/// </summary>
		public void refreshList() {
			stack1.Children.Clear();
			if (App.Settings.whiteList.Count == 0) {
				selectAllButton.Visibility = Visibility.Hidden;
				removeselected.Visibility = Visibility.Hidden;
				infotext.Text = L.G("nowhitelistentries", false);
			}
			else {
				selectAllButton.Visibility = Visibility.Visible;
				removeselected.Visibility = Visibility.Visible;
				infotext.Text = L.G("whitelisttext", false);

				for (int i = 0; i < App.Settings.whiteList.Count; i++) {
					WhiteListEntry wle = App.Settings.whiteList[i];
					StackPanel p = System.Windows.Media.VisualTreeHelper.GetParent(wle) as StackPanel;
					if (p != null) {
						p.Children.Remove(wle);
					}
					if (wle.clickEvent != null) {
						wle.removeButton.Click -= wle.clickEvent;
					}
					WhiteListEntry wleN = new WhiteListEntry(wle._title, wle._url, wle._isPossibleMalware,
						wle._domain);
					// wle is reassigned before the lambda is made, so the captured per-iteration
					// variable makes the click remove the new copy.
					wle = wleN;
					App.Settings.whiteList[i] = wleN;
					RoutedEventHandler clickFunc = new RoutedEventHandler((sender, ex) => {
						remove(wle);
					});
					// The handler is attached only if the button exists, but it is stored in
					// clickEvent either way, so the next refresh can detach it.
					if (wle.removeButton != null)
						wle.removeButton.Click += clickFunc;
					wle.clickEvent = clickFunc;

					stack1.Children.Add(wle);
				}
			}

		}

		#region evnHandler

		private void removeAllButton_Click(object sender, RoutedEventArgs e) {
			this.removeAll();
		}

		private void removeselected_Click(object sender, RoutedEventArgs e) {
			this.deletedSelected();
		}

		#endregion
	}
}
