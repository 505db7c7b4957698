/*
 * Holds the registration subsystem as process-wide static state. Compose builds, once, the
 * mediator, the local and remote registration services, the registration manager and the page view
 * models, and then puts the view models into PrinoTiaVMContainer so that views created later can
 * find them by interface type. StartRegistration first asks the registration view model to
 * register without any UI. Only when the result is not Registered does it show a modal window and
 * read the status again after the window closes. Compose must run before StartRegistration,
 * StartRegistrationWithoutWindow and TrialDaysLeft, which all read the fields it sets.
 */
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using AlbeLix.Models;
using AbLanguage;
using AbLog.Commons.Interfaces;
using PrinoTia.Model.Enums;
using PrinoTia.Model.Interfaces;
using PrinoTia.Model.Providers;
using PrinoTia.Model.Providers.Interfaces;
using PrinoTia.Model.Registration;
using PrinoTia.Model.Registration.Enums;
using PrinoTia.Model.Registration.Local;
using PrinoTia.Model.Registration.Remote;
using PrinoTia.ViewModel.Interfaces;
using PrinoTia.ViewModel.Interfaces.Pages;
using PrinoTia.ViewModel.Mediator;
using PrinoTia.ViewModel.Mediator.Interfaces;
using PrinoTia.ViewModel.ViewModels.Default.Pages;
using PrinoTia.View.Factories;
using System.Windows;
using AlbeLix.Helper;
using PrinoTia.ViewModel.Factories;

namespace PrinoTia
{
    public static class PrinoTiaFacade
    {
        private static readonly object _lockObject = new object(); // must be object that not every valueType is locked but across the application

        /// <summary>
        /// Folder for local registration data: the caller's path, or the company folder when the
        /// caller passes none.
        /// </summary>
        private static string _localAppDataPath;
        private static PrinoTiaTypeEnum _registrationType;
        private static Window _registrationWindow;
        /// <summary>
        /// Paired with _registrationToken to build the endpoint used by the remote registration
        /// service.
        /// </summary>
        private static readonly string _remoteRegistrationHost = "https://datahub.registration.example/v1";
        private static string _registrationToken = "YOUR_REGISTRATION_TOKEN";
        private static CultureInfo _cultureInfo;
        private static AppInformation _appInformation;
        /// <summary>
        /// Taken from the token source created in each completed Compose.
        /// </summary>
        private static CancellationToken _cancellationToken;
        private static CancellationTokenSource _cancellationTokenSource;
        private static IAbLog _logger;
        private static IMediator _mediator;
        private static IRegistrationManager _registrationManager;
        /// <summary>
        /// Set only as the last step of Compose, after every view model exists, so a Compose that
        /// throws partway can be called again.
        /// </summary>
        private static bool _isComposed = false;
        private static IErrorViewModel _errorViewModel;
        private static ISuccessViewModel _successViewModel;
        private static IUnlockKeyViewModel _unlockKeyViewModel;
        private static IRegistrationViewModel _registrationViewModel;
        private static IUnlockKeyValidationProvider _unlockKeyValidationProvider;
        private static IOnlineRegistrationViewModel _onlineRegistrationViewModel;
        private static IRegistrationWindowViewModel _registrationWindowViewModel;
        private static IWaitingForActivationViewModel _waitingForActivationViewModel;
        private static IInitializingRegistrationViewModel _initializingRegistrationViewModel;
        private static Language _language;
        private static RemoteRegistrationService _remoteRegistrationService;

        public static bool IsComposed { get => _isComposed; }

        /// <summary>
        /// Configure and reads settings 
        /// </summary>
        /// <exception cref="FormatException"></exception>
        /// <param name="appInformation"></param>
        /// <param name="cultureInfo"></param>
        /// <param name="logger"></param>
        /// <param name="registrationType"></param>
        /// <param name="language"></param>
        /// <param name="localRegistrationPath"></param>
        public static void Compose(AppInformation appInformation, CultureInfo cultureInfo, IAbLog logger, PrinoTiaTypeEnum registrationType, Language language, string localRegistrationPath = "")
        {
            lock (_lockObject)
            {
                // A second call returns here without touching any field, so the arguments of later
                // calls are ignored.
                if (_isComposed) return;

                _logger = logger;
                _language = language;
                _appInformation = appInformation;
                _cultureInfo = cultureInfo;
                _registrationType = registrationType;

                // One mediator instance is handed to every view model built below, so they all
                // talk through the same channel.
                _mediator = new Mediator();

                // Null, empty or whitespace-only paths all fall back to the company folder named
                // by appInformation.CompanyName.
                if (string.IsNullOrWhiteSpace(localRegistrationPath))
                    _localAppDataPath = ApplicationPathHelper.GetCompanyLocalAppDataPath(appInformation.CompanyName);
                else _localAppDataPath = localRegistrationPath;

                _unlockKeyValidationProvider = new UnlockKeyValidationProvider();

                _remoteRegistrationService = new RemoteRegistrationService(new RemoteRegistrationEndpoint(_remoteRegistrationHost, _registrationToken));

                // The local service writes under _localAppDataPath. It and the trial calculation
                // each get their own RegistrationTimeProvider instance.
                _registrationManager = new RegistrationManager(_remoteRegistrationService, new LocalRegistrationService(new LocalRegistrationEndpoint(_localAppDataPath), new RegistrationTimeProvider()), new EmailValidationProvider(), new TrialCalculationProvider(new RegistrationTimeProvider()), _logger);

                _cancellationTokenSource = new CancellationTokenSource();
                _cancellationToken = _cancellationTokenSource.Token;

                // Must follow the assignments above, because the view model constructors take the
                // manager, mediator, logger and culture as they are at this point.
                ComposeViewModels();

                _isComposed = true;
            }
        }

        private static void ComposeViewModels()
        {
            CreateViewModelInstances();

            // Clearing first matters because the container's Add uses Dictionary.Add, which throws
            // on a key that is already present.
            PrinoTiaVMContainer.Clear();
            // T is inferred from the field's declared interface, so each entry is keyed by that
            // interface name, and views must ask for the interface, not the concrete class. Each
            // Add also calls back any view already registered for that interface.
            PrinoTiaVMContainer.Add(_errorViewModel);
            PrinoTiaVMContainer.Add(_successViewModel);
            PrinoTiaVMContainer.Add(_unlockKeyViewModel);
            PrinoTiaVMContainer.Add(_registrationViewModel);
            PrinoTiaVMContainer.Add(_onlineRegistrationViewModel);
            PrinoTiaVMContainer.Add(_registrationWindowViewModel);
            PrinoTiaVMContainer.Add(_waitingForActivationViewModel);
            PrinoTiaVMContainer.Add(_initializingRegistrationViewModel);
        }

        private static void CreateViewModelInstances()
        {
            // GetUserEmail works here only because _registrationManager was assigned earlier in
            // Compose. With no stored user it gives an empty string.
            var contactUrl = ApplicationContactHelper.GetContactUrl(ApplicationContactHelper.Dialog.Support, _appInformation, GetUserEmail());

            _errorViewModel = new ErrorViewModel(_logger, _mediator, contactUrl);

            _successViewModel = new SuccessViewModel(_mediator);

            _unlockKeyViewModel = new UnlockKeyViewModel(_unlockKeyValidationProvider, _mediator, _logger, _registrationManager, _appInformation, _cultureInfo, _language, contactUrl);

            _registrationViewModel = RegistrationViewModelFactory.GetNewRegistrationViewModel(_registrationType, _appInformation, _logger, _mediator, _registrationManager);
            // Lets the registration view model close whichever window StartRegistration most
            // recently created.
            _registrationViewModel.CloseRegistrationWindowHandler += CloseRegistrationWindowHandler;

            _registrationWindowViewModel = RegistrationWindowFactory.GetNewRegistrationWindowViewModel(_registrationType, _mediator);

            _onlineRegistrationViewModel = new OnlineRegistrationViewModel(_registrationManager, new EmailValidationProvider(), _mediator, _logger, _appInformation, _cultureInfo, _language);

            _waitingForActivationViewModel = new WaitingForActivationViewModel(_logger, _mediator, _registrationManager, _remoteRegistrationService, _appInformation, _cultureInfo);

            _initializingRegistrationViewModel = new InitializingRegistrationViewModel();
        }

        private static void CloseRegistrationWindowHandler(object sender, RegistrationStatus e)
        {
            // Null-conditional because no window exists until StartRegistration has run.
            _registrationWindow?.Close();
        }

        public static async Task<RegistrationStatus> StartRegistration()
        {
            var registrationStatus = RegistrationStatus.Unregistered;
            if (!_isComposed) throw new System.InvalidOperationException("Call Compose() before StartRegistration()");
            // A new window is built on every call, since a WPF Window that has been closed cannot
            // be shown again.
            _registrationWindow = RegistrationWindowFactory.GetNewRegistrationWindowInstance(_registrationType);
            _registrationWindow.Title = _appInformation?.Title;

            // First attempt runs without UI. A Registered result skips the window entirely.
            registrationStatus = await _registrationViewModel.Register(_cultureInfo);
            if (registrationStatus != RegistrationStatus.Registered)
            {
                // ShowDialog blocks until the window closes, whether the user closes it or
                // CloseRegistrationWindowHandler does.
                _registrationWindow.ShowDialog();
                // The status is read again because the user may have registered inside the window.
                registrationStatus = await _registrationViewModel.GetRegistrationStatus(_cultureInfo);
            }

            return registrationStatus;
        }

        public static async Task<bool> StartRegistrationBoolean()
        {
            // True only for Registered. Every other status maps to false.
            return await StartRegistration() == RegistrationStatus.Registered;
        }

        public static void StartRegistrationWithoutWindow()
        {
            if (!_isComposed) throw new System.InvalidOperationException("Call Compose() before StartRegistration()");
            // Same first step as StartRegistration, but no window is ever shown, so nothing here
            // reacts to an unregistered result.
            _registrationViewModel.Register(_cultureInfo);
        }

        /// <summary>
        /// Returns the days in which the trial ends (positive number) or 
        /// the trial expired X days ago (negative number)
        /// </summary>
        /// <param name="days"></param>
        public static int TrialDaysLeft(int days = 30)
        {
            // days is the trial length handed to the manager, which computes the remaining or
            // overdue day count.
            return _registrationManager.GetDaysUntilProgramExpires(_appInformation, days);
        }

        public static string GetUserId()
        {
            // Null means Compose has not run yet, while the empty string below means composed but
            // no user stored, so callers can tell the two apart.
            if (_registrationManager == null) return null;

            var user = _registrationManager.GetUser();

            if (user == null)
                return string.Empty;

            return user.AbUserId;
        }

        public static string GetUserEmail()
        {
            // Same null-versus-empty distinction as GetUserId.
            if (_registrationManager == null) return null;

            var user = _registrationManager.GetUser();

            if (user == null)
                return string.Empty;

            return user.Email;
        }
    }
}
