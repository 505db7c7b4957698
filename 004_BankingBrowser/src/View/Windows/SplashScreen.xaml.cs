/*
 * Shows the startup splash with the localized loading text, a background image and a version and
 * build label. The window starts topmost and drops that shortly after loading.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using BankingBrowser.Helper;

namespace BankingBrowser.View.Windows
{
	/// <summary>
	/// Interaction logic for SplashScreen.xaml
	/// </summary>
	public partial class SplashScreen : Window
	{
		public SplashScreen()
		{
			InitializeComponent();
			// The label reads as the localized version word, ": ", the version, then " Build: "
			// and the build number.
			version.Content = L.G("General.Version", true) + ": " + AbDefault.AbstractApplication.AppInformation.Version.ToString() + " Build: " + AbDefault.AbstractApplication.AppInformation.BuildNumber;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			
			BitmapImage logo = new BitmapImage(new Uri("pack://application:,,,/Resources/Images/back2020.jpg"));
			
			slpashtext.Text = L.G("BankingBrowser.loadingtext", true);
			chiplogo.Visibility = Visibility.Collapsed;
			splashimage.Source = logo;

			this.Topmost = true;
			// The thread hands its work back to the dispatcher, so the 200 ms pause and the
			// Topmost reset both run on the UI thread.
			System.Threading.Thread th = new System.Threading.Thread(() =>
			{
				App.Current.Dispatcher.Invoke(() =>
				{
					System.Threading.Thread.Sleep(200);
					try
					{
						this.Topmost = false;
					}
					catch (Exception)
					{
					}
				});
			});
			th.Start();
		}
	}
}
