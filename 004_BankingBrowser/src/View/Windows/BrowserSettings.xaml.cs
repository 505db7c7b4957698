/*
 * Settings tab whose menu bar follows the global banking mode and shows only its URL text; Dispose
 * has nothing to release.
 */
using System.Windows;
using System.Windows.Controls;
using AbLanguage;
using BankingBrowser.Helper;
using BankingBrowser.View.Controls.CloasableTab;

namespace BankingBrowser.View.Windows {
	/// <summary>
	/// Interaktionslogik für BrowserSettings.xaml
	/// </summary>
	public partial class BrowserSettings : UserControl {

		public BrowserSettings() {
			
			InitializeComponent();
			this.menuBar.setUnsetBankingMode(Global.bankingMode, true);
            this.menuBar.activatOnlyUrlText();


		}

		public void Dispose() {
		}
	}
}
