/*
 * Runs the banking browser's WPF start-up and shutdown on top of AbstractApplication. Settings are
 * loaded from a JSON file, and their favorites and downloads are handed to FavoritesManager and
 * Global.secureDownloads. Start-up launches BrowserSubProcess.exe, and a background thread polls
 * it over InterCommunication until it reports its window handle. It then initialises CefSharp on
 * the UI thread, or, if the helper never answers, shows an error and exits. errorOnSubProcess is
 * shared between that thread and OnExit; when it is set, exit skips the Cef, download, settings
 * and cache cleanup.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.WebSockets;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Security.Claims;
using System.Threading;
using System.Windows;
using AlbeLix.Factories;
using AlbeLix.Helper;
using AlbeLix.Models;
using AbDefault;
using AbDefault.Model.TipScreen;
using BankingBrowser.Helper;
using BankingBrowser.Helper.Downloads;
using BankingBrowser.Model;
using BankingBrowser.View.Controls;
using BankingBrowser.View.Windows;
using CefSharp;
using CefSharp.OffScreen;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using XDMessaging;
using Application = System.Windows.Application;
using ExitEventArgs = System.Windows.ExitEventArgs;
using LanleTor.CommunicationHandling;
using LanleTor.Favorites;
using System.Windows.Threading;

namespace BankingBrowser {
	public partial class App : AbstractApplication {
		public WaitingScreen ws;

		/// <summary>
		/// Static handle to the running App, set at the start of AppInitialization.
		/// </summary>
		public static App _instance;
		/// <summary>
		/// Helper process started in AppInitialization; the failure path waits for it to exit and
		/// kills it if it hangs.
		/// </summary>
		public static Process subProcess;
		/// <summary>
		/// Set by the connect thread after too many unanswered polls. It ends the polling loop,
		/// skips Cef initialisation, and makes OnExit skip its cleanup steps.
		/// </summary>
		bool errorOnSubProcess = false;

        /// <summary>
        ///     Gets the current app's settings
        /// </summary>
        new public static AppSettings Settings => AbstractApplication.Settings as AppSettings;

		/// <summary>
		/// Created lazily by whichever show method runs first, so both share one window.
		/// </summary>
		new private View.Windows.SplashScreen _sc;
		public App() {
            // Opts the .NET Framework path APIs into legacy path handling; it is set in the
            // constructor so it applies before any path code runs.
            AppContext.SetSwitch("Switch.System.IO.UseLegacyPathHandling", true);
		}
		
		/// <summary>
		/// Only builds CefSettings with the off-screen performance arguments; Cef.Initialize is
		/// called from the connect thread in AppInitialization.
		/// </summary>
		public static void InitCef() {
			CefSettings settings = new CefSettings();
			settings.SetOffScreenRenderingBestPerformanceArgs();
		}

		/// <summary>
		/// Same as ShowSplashScreen, but returns the window to the caller.
		/// </summary>
		public Window showAndGetSplashScreen() {
			if (_sc == null) {
				_sc = new View.Windows.SplashScreen();
			}
			_sc.Show();
			return _sc;
        }

		protected override void ShowSplashScreen() {
			if (_sc == null) {
				_sc = new View.Windows.SplashScreen();
			}
			_sc.Show();
		}
		
		protected override void HideSplashScreen() {
			if (_sc != null)
				_sc.Close();
		}

		protected override Window CreateMainWindow() {
			return new MainWindow();
		}

		/// <summary>
		/// Starts from a default AppSettings bound to the JSON path and replaces it only when the
		/// file exists and Load returns non-null. A load error is logged and the defaults are kept.
		/// Either way, the returned object's favorites and downloads become the live state of the
		/// two managers.
		/// </summary>
		protected override AlbeLix.Interfaces.ISettings InitializeSettings(AppInformation appInformation) {
			var jsonSettingsPath = AlbeLix.Helper.ApplicationPathHelper.GetApplicationJsonSettingsPath(appInformation);
			AppSettings m = new AppSettings(jsonSettingsPath);
			try {
				if (System.IO.File.Exists(jsonSettingsPath)) {
					m = AppSettings.Load(jsonSettingsPath) ?? m;
				}

			}
			catch (Exception ex) {
				Log.Error("Loading settings failed!", ex);
			}
			FavoritesManager.SetFavorites(m.favorites);
			Global.secureDownloads.SetDownloads(m.downloads);

			return m;
		}

		protected override bool IsSplashScreenEnabled {
			get { return false; }
		}

		/// <summary>
		/// Closes the helper channel first, then the splash. Each cleanup step has its own try, so
		/// one failure does not stop the rest, and Log.Shutdown runs last so those errors are still
		/// written.
		/// </summary>
		protected override void OnExit(object sender, ExitEventArgs e) {
			// Init may not have run if start-up failed early, so the close message is sent only on
			// an initialised channel.
			if (InterCommunication.GetInstance().initialized) {
				InterCommunication.GetInstance().SendMessageClose();
				InterCommunication.GetInstance().Dispose();
			}

			HideSplashScreen();

			if (!errorOnSubProcess) {
				try {
					if (Cef.IsInitialized) {
						Cef.Shutdown();
					}
				}
				catch (Exception ex) {
					Log.Error("Error shuttind down cefsharp:", ex);
				}
				try {
					// Runs before SaveSettings so that the saved downloads are the unmarked ones.
					Global.secureDownloads.UnmarkDownloadIds();
				}
				catch (Exception ex) {
					Log.Error("Error on unmarking downloads:", ex);
				}
				try {
					SaveSettings(exit: true);
				}
				catch (Exception ex) {
					Log.Error("Error saving settings:", ex);
				}

				try {
					deleteCacheAndCookies();
				}
				catch (Exception ex) {
					Log.Error("Error on deleting caches for cefsharp", ex);
				}
			}
			Log.Shutdown();
		}

		/// <summary>
		/// Resolves the entry assembly's folder with a trailing backslash, e.g. C:\App\ for
		/// C:\App\x.exe, and deletes pwCache and pwCookies there recursively. It then recreates
		/// both as empty folders.
		/// </summary>
		private static void deleteCacheAndCookies() {
			string loc = Assembly.GetEntryAssembly().Location;
			System.IO.FileInfo fi = new System.IO.FileInfo(loc);
			loc = fi.Directory.ToString();
			if (!loc.EndsWith("\\")) {
				loc = loc + "\\";
			}

			DirectoryInfo dirPWCache = new DirectoryInfo(loc + "pwCache");
			DirectoryInfo dirPWCookie = new DirectoryInfo(loc + "pwCookies");

			try {
				// Delete throws if the folder is missing or locked; the error is swallowed so the
				// Create calls below still run.
				dirPWCache.Delete(true);
			}
			catch (Exception ex) { }
			try {
				dirPWCookie.Delete(true);
			}
			catch (Exception ex) { }
			dirPWCache.Create();
			dirPWCookie.Create();
		}

		/// <summary>
		/// Saves the live favorites and downloads (UnmarkDownloadIds replaces the downloads). A
		/// failed save is logged and not thrown, so callers such as OnExit carry on.
		/// </summary>
		public static void SaveSettings(bool exit = false, bool deleteUser = false) {
			try {
				Settings.favorites = FavoritesManager.GetFavorites();
				Settings.downloads = Global.secureDownloads.GetDownloads();
				Settings.Save();
			}
			catch (Exception ex) {
				Log.Error("Error on saving settings:", ex);
			}
		}
		
		/// <summary>
		/// Overwrites the purpose and four feature switches with fixed values whatever was read,
		/// and returns the same object.
		/// </summary>
		static AppInformation EvaluateCompilerFeatureFlags(AppInformation appInformation) {
			appInformation.Purpose = default(Purpose);
			appInformation.Features.LiteRegistration = true;
			appInformation.Features.Advertisements = true;
			appInformation.Features.TipScreen = false;
			appInformation.Features.Expires = true;

			return appInformation;
		}

		protected override AppInformation CreateAppInformation() {
			return EvaluateCompilerFeatureFlags(AppInformationFactory.Create(BankingBrowser.Properties.Settings
				.Default.Properties));
		}

		protected override string GetSplashScreenResourcePath() {
			return null;
		}

		/// <summary>
		/// Starts the helper process and a background connect thread, then returns without waiting
		/// for either. Any error during setup hides the splash, is logged and is rethrown, so
		/// start-up fails.
		/// </summary>
		protected override void AppInitialization() {
			_instance = this;

			ws = new WaitingScreen();
			try {
				try {
					// The WPF channel is initialised on the UI dispatcher before the helper
					// starts, so the helper's replies have somewhere to arrive.
					App.Current.Dispatcher.Invoke(() => {
						InterCommunication.GetInstance().Init(InterCommunication.ChannelWPF, true);
					});
					// CodeBase is a file URI rather than a plain path; the Replace below strips
					// the "file:\" prefix this leaves in the directory string.
					string path = System.IO.Path.GetDirectoryName(Assembly.GetAssembly(typeof(App)).CodeBase);
					Log.Info("got subprocess directory: " + (path == null ? "NULL" : path));
					path = path.EndsWith("\\")
						? path
						: path + "\\BrowserSubProcess.exe";
					path = path.Replace("file:\\", "");
					Log.Info("subprocesspath after replacing: " + (path == null ? "NULL" : path));

					Log.Info("starting subprocess");
					// The Flash choice from the settings reaches the helper only through this
					// command-line argument.
					subProcess = Process.Start(path,Settings.enableFlash? "ef1":"ef2"); //ef = enable flash`
					// Every 2 s, sends a getFormsHandle request on the FORMS channel until
					// BaseGlobal.formsWindowHandle is non-zero. i counts up to 31, so the error
					// branch fires on the 32nd pass, after about 64 s without an answer.
					var subProcessConnect = new Thread(delegate() {
						int i = 0;
						while (!errorOnSubProcess &&
						       LanleTor.BaseObjects.BaseGlobal.formsWindowHandle == IntPtr.Zero) {
							Thread.Sleep(2000);
							InterCommunication.GetInstance()
								.SendMessage(InterCommunication.ChannelFORMS,
									EventHandlingObject.EventType.getFormsHandle);
							if (i > 30) {
								// The dispatcher call runs on its own thread, so this loop can set
								// errorOnSubProcess and end without waiting on the UI thread.
								Thread show = new Thread(delegate() {
									App.Current.Dispatcher.Invoke(delegate() {
										var mBoxConfirm = new View.Controls.MessageBox(L.G("General.error", true), L.G("General.nosubprocess", true));
										// Closed follows OK as well as the window's close button,
										// so either way the app exits.
										mBoxConfirm.Closed += delegate(object x, EventArgs ex) {
											System.Windows.Application.Current.Dispatcher.Invoke(delegate() {
												InterCommunication.GetInstance().SendMessageClose();
												InterCommunication.GetInstance().Dispose();
												// Waits up to 5 s for the helper to end, and ends a
												// hung helper, before the app exits with code 1.
												if (!subProcess.WaitForExit(5000)) {
													subProcess.Kill();
												}
												Application.Current.Shutdown(1);
											});
										};
									});
								});
								show.Start();

								errorOnSubProcess = true;
							}
							else {
								i++;
							}
						}

						// Reached either when the handle arrived or after the error branch; Cef is
						// set up only in the first case.
						if (!errorOnSubProcess) {
							CefSettings settings = new CefSettings();
							settings.SetOffScreenRenderingBestPerformanceArgs();

							// CefSharp requires Initialize and Shutdown on the same thread; both
							// run on the UI thread here and in OnExit.
							App.Current.Dispatcher.Invoke(delegate() {
								if (!Cef.IsInitialized) {
									Cef.Initialize(settings);
								}

								// Closing the main window now ends the app. Topmost is set and
								// cleared 1 s later on a separate thread, which brings the window
								// to the front without blocking the UI thread.
								if (App.Current.MainWindow != null) {
									App.Current.ShutdownMode = ShutdownMode.OnMainWindowClose;
									HideSplashScreen();
									App.Current.MainWindow.Topmost = true;
									Thread iA = new Thread(delegate() {
										Thread.Sleep(1000);
										App.Current.Dispatcher.Invoke(delegate() {
											try {
												if (App.Current.MainWindow != null) {
													App.Current.MainWindow.Topmost = false;
												}
											}
											catch (Exception ex) { }
										});
									});
									iA.Start();
								}
							});
						}
					});
					// As a background thread it does not keep the process alive if the app exits
					// while polling.
					subProcessConnect.IsBackground = true;
					subProcessConnect.Start();
				}
				catch (Exception ex) {
					Log.Error("error", ex);
					// The outer handler hides the splash and rethrows, so start-up fails.
					throw;
				}
			}
			catch (Exception e) {
				try {
					HideSplashScreen();
				}
				catch (Exception ex) { }
				Log.Error(e);
				throw e;
			}
		}
		protected override TipScreenParameter GetTipScreenParameter() {
			return new TipScreenParameter();
		}
	}
}
