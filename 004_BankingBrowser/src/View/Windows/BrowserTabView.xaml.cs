/*
 * Browser tab content that keeps its name, menu type, owning tab and start URL, and can switch its
 * menu bar off for full screen.
 */
using System.Windows;
using System.Windows.Controls;
using AbLanguage;
using BankingBrowser.Helper;
using BankingBrowser.View.Controls.CloasableTab;
using BankingBrowser.Properties;

namespace BankingBrowser.View.Windows {
	/// <summary>
	/// Interaktionslogik für BrowserTabView.xaml
	/// </summary>
	public partial class BrowserTabView : UserControl {
		public string url;
		public ClosableTab.menuType type=ClosableTab.menuType.none;
		public string name="";
		public ClosableTab theTab;

		/// <summary>
		/// Volatile, so that code on other threads sees the flag set by Dispose.
		/// </summary>
		public volatile bool quit = false;

		public BrowserTabView(string name, ClosableTab.menuType type, ClosableTab theTab, string url = null) {
			this.url = url;
			this.theTab = theTab;
			this.type = type;
			this.name = name;
			InitializeComponent();

			this.menuBar.setUnsetBankingMode(Global.bankingMode, true);
		}

		private bool isFullscreen = false;
		/// <summary>
		/// Full screen collapses the menu row to height 0 and hides the bar; leaving it restores
		/// the 28-pixel row and shows the bar again.
		/// </summary>
		public void setOrUnsetFullscreen(bool fullscreen) {
			if(fullscreen) {
				isFullscreen = true;
				mainGrid.RowDefinitions[0].Height = new System.Windows.GridLength(0);
				menuBar.Visibility = System.Windows.Visibility.Hidden;
			}
			else {
				isFullscreen = false;
				mainGrid.RowDefinitions[0].Height = new System.Windows.GridLength(28);
				menuBar.Visibility = System.Windows.Visibility.Visible;
			}
		}

		public void Dispose() {
			this.quit = true;
			menuBar.Dispose();
		}

		/// <summary>
		/// Tabs of type process show only the navigation buttons, set on Loaded after the template
		/// exists.
		/// </summary>
		private void UserControl_Loaded(object sender, RoutedEventArgs e) {
			if(this.type==ClosableTab.menuType.process) {
				this.menuBar.activatOnlyNavigationButtons();
			}
		}
	}
}
