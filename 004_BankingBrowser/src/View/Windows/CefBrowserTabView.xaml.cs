using System;
using System.Windows.Controls;
using BankingBrowser.Helper;
using BankingBrowser.View.Controls.CloasableTab;
using CefSharp;
using CefSharp.WinForms;
using WindowsFormsHost = System.Windows.Forms.Integration.WindowsFormsHost;

namespace BankingBrowser.View.Windows
{
	/// <summary>
	/// Interaction logic for CefBrowserTabView.xaml
	/// </summary>
	public partial class CefBrowserTabView : UserControl
	{
		public string url;

		public ClosableTab.menuType type = ClosableTab.menuType.none;

		public ClosableTab theTab;
		public string name = "";

		public volatile bool quit = false;

		ChromiumWebBrowser CefSharpBrowser = null;
		RequestContext rc = null;
		WindowsFormsHost host = null;

		/// <summary>
		/// Each tab keeps its own browser and request context, both built on the first Loaded and
		/// released by Dispose.
		/// </summary>
		public CefBrowserTabView(string name, BankingBrowser.View.Controls.CloasableTab.ClosableTab.menuType type, ClosableTab theTab, string url = null)
		{
			this.url = url;
			this.theTab = theTab;
			this.type = type;
			this.name = name;
			InitializeComponent();
			menuBar.setUnsetBankingMode(Global.bankingMode, displayOnly: true);
		}

		/*
		 * Load the tab
		 */
		private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
		{
			// Loaded fires again each time the tab is selected; the browser is built only once.
			if (host != null)
			{
				return;
			}
			host = new WindowsFormsHost();
			// A fresh RequestContext per tab keeps cookies and session apart from other tabs.
			rc = new RequestContext();
			CefSharpBrowser = new ChromiumWebBrowser(url, requestContext:  rc);
			// The context is released only after the browser is disposed, so the browser never
			// outlives its context.
			CefSharpBrowser.Disposed += (s1, e2) =>
			{
				try
				{
					rc.Dispose();
				}
				catch (Exception)
				{
				}
			};
			host.Child = CefSharpBrowser;
			grid1.Children.Add(host);
		}

		/*
		 * Dispose the tab on closing
		 */
		public void Dispose()
		{
			// Calling this before Loaded has run leaves host null; the exception is caught and
			// logged.
			try
			{
			    // The browser is detached from the host before either is disposed.
			    host.Child = null;
                host.Dispose();
				CefSharpBrowser.Dispose();
			}
			catch (Exception ex)
			{
				AbDefault.AbstractApplication.Log.Error("Error on closing Tab:", ex);
			}
		}
	}
}
