// Working replacement for the maker's AbDefault application framework, which can't be had here:
// the start-up and shutdown sequence that the application's overrides plug into, with the
// registration library composed and started as the application's features ask.
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using AbLanguage;
using AbLog.Commons;
using AbLog.Commons.Interfaces;
using AbDefault.Model.TipScreen;
using AlbeLix.Helper;
using AlbeLix.Interfaces;
using AlbeLix.Models;
using PrinoTia;
using PrinoTia.Model.Enums;

namespace AbDefault
{
    public abstract class AbstractApplication : Application
    {
        public static AppInformation AppInformation { get; private set; }
        public static ISettings Settings { get; private set; }
        public static IAbLog Log { get; private set; }
        public static Language Language { get; private set; }

        protected SplashScreen _sc;

        protected AbstractApplication()
        {
            // The application decides itself when closing its main window ends it.
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
            Exit += OnExit;
        }

        protected virtual bool IsSplashScreenEnabled => true;

        protected abstract AppInformation CreateAppInformation();

        protected abstract ISettings InitializeSettings(AppInformation appInformation);

        protected abstract void AppInitialization();

        protected abstract Window CreateMainWindow();

        protected virtual string GetSplashScreenResourcePath() => null;

        protected virtual TipScreenParameter GetTipScreenParameter() => new TipScreenParameter();

        protected virtual void ShowSplashScreen()
        {
            var path = GetSplashScreenResourcePath();
            if (path == null) return;
            _sc = new SplashScreen(path);
            _sc.Show(false);
        }

        protected virtual void HideSplashScreen()
        {
            _sc?.Close(TimeSpan.Zero);
            _sc = null;
        }

        protected virtual void OnExit(object sender, ExitEventArgs e)
        {
        }

        /// <summary>
        /// The log comes right after the app information, because loading the settings already
        /// logs its failures.
        /// </summary>
        protected override async void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            AppInformation = CreateAppInformation();
            Log = new FileLog(Path.Combine(ApplicationPathHelper.GetApplicationLocalAppDataPath(AppInformation), AppInformation.AppName + ".log"));
            Settings = InitializeSettings(AppInformation);

            var folder = ApplicationPathHelper.GetLanguageFolderPath();
            var code = string.IsNullOrWhiteSpace(Settings.Language) ? CultureInfo.CurrentUICulture.TwoLetterISOLanguageName : Settings.Language;
            if (!File.Exists(Path.Combine(folder, code + ".ini")))
                code = "en";
            Settings.Language = code;
            Language = new Language(folder, code);

            try
            {
                PrinoTiaFacade.Compose(AppInformation, new CultureInfo(code), Log, PrinoTiaTypeEnum.Default, Language);
            }
            catch (Exception ex)
            {
                Log.Error("Composing the registration failed:", ex);
            }
            if (AppInformation.Features.UseOptionalRegistration)
                Log.Info("Registration: " + await PrinoTiaFacade.StartRegistration());

            if (IsSplashScreenEnabled)
                ShowSplashScreen();
            AppInitialization();
            MainWindow = CreateMainWindow();
            MainWindow.Show();
        }
    }
}
