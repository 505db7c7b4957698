/*
 * Shows a topmost popup announcing a new download, placed so its bottom-right corner sits at the
 * given point. Once loaded, a background thread waits two seconds and fades the window out before
 * closing it. The close button only hides the window and sets a flag that ends the fade early. A
 * full left click on the window raises the static formClicked event.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using BankingBrowser.Helper;
using LanleTor.BaseObjects;

namespace BankingBrowser.View.Windows
{
	/// <summary>
	/// Interaction logic for NewDownloadWindow.xaml
	/// </summary>
	public partial class NewDownloadWindow : Window
	{
		public static event EventHandler<object> formClicked;
		private string file = "";
		private bool close = false;

		private double x = -1;
		private double y = -1;
		private bool mousedown = false;

		public NewDownloadWindow(string file, double x, double y)
		{
			this.x = x;
			this.y = y;
			this.file = file;
			InitializeComponent();
		}

		private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			mousedown = true;
		}

		private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// Only a release that follows a press on this window counts as a click; formClicked is
			// raised with null sender and arguments.
			if (mousedown)
			{
				mousedown = false;
				if (formClicked != null)
				{
					formClicked(null, null);
				}
			}
		}

		private void closeForm_Click(object sender, RoutedEventArgs e)
		{
			Hide();
			this.close = true;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			this.Topmost = true;
			
			if (!String.IsNullOrWhiteSpace(file))
			{
				this.newDownloadTitle.Content = L.G("General.Download.new", true);
				string path = file;
				// A 30-character name shows as its first 24 characters followed by "...".
				if (path.Length > 24)
				{
					path = path.Substring(0, 24) + "...";
				}
				this.newDownloadTitle2.Content = path;
			}

			Thread th = new Thread(() =>
			{
				try
				{
					Thread.Sleep(2000);
					// The 1000 steps of .001 take opacity from 1 to 0, each followed by a 1 ms
					// sleep, so the fade lasts at least a second.
					for (int i = 0; i < 1000; ++i)
					{
						Application.Current.Dispatcher.Invoke(() =>
						{
							if (this.Opacity > 0)
							{
								this.Opacity -= .001;
							}
						});
						Thread.Sleep(1);
						// The close flag set by closeForm_Click is read after each step, skipping
						// the rest of the fade.
						if (this.close)
						{
							break;
						}
					}
					Application.Current.Dispatcher.Invoke(() =>
					{
						this.Close();
					});
				}
				catch (Exception)
				{
				}
			});
			th.Start();
			BaseGlobal.RegisterThread(th);
			this.Left = x - this.ActualWidth;
			this.Top = y - this.ActualHeight;
			this.Show();
		}
	}
}
