/*
 * Drives the registration dialog by holding the name of the page to show in SelectedView. The
 * constructor registers mediator callbacks for each page message and for the two close messages,
 * then starts on the please-wait page. Register asks the registration manager for a status and
 * maps it to a page. One cancellation token, created in the constructor, goes to every online
 * registration call, and closing the registration cancels it. CloseRegistrationWindowHandler tells
 * the owner when the window may close.
 */
using AlbeLix.Models;
using AlbeLix.ViewModels;

using CytaLin.Commons.Interfaces;

using PrinoTia.Helper;
using PrinoTia.Model.Interfaces;
using PrinoTia.ViewModel.Mediator.Interfaces;
using PrinoTia.Model.Registration.Enums;
using PrinoTia.Model.Registration.Remote.Interfaces;
using PrinoTia.Model.Registration.Remote.Models;
using PrinoTia.ViewModel.Interfaces;
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace PrinoTia.ViewModel.ViewModels.Default {

    /// <summary>
    /// ViewModel for the registration
    /// </summary>
    public class RegistrationViewModel : BaseViewModel, IDisposable, IRegistrationViewModel {

        /// <summary>
        /// Defines the event, which gets raised when the registration window can be closed
        /// </summary>
        public event EventHandler<RegistrationStatus> CloseRegistrationWindowHandler = delegate { };

        /// <summary>
        /// Holds a page name such as "SuccessView"; only the Show methods below assign it, each
        /// with a fixed string.
        /// </summary>
        private string _selectedView;

        public string SelectedView {
            get { return _selectedView; }
            set { SetProperty(ref _selectedView, value); }
        }

        private ICytaLin _logger;
        private IRegistrationManager _registrationManager;
        private AppInformation _appInformation;
        private IMediator _mediator;
        /// <summary>
        /// The token is taken from the source once. After Cancel the source stays cancelled, so
        /// every later registration call receives an already cancelled token.
        /// </summary>
        private CancellationToken _cancellationToken;
        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// Constructor for ViewModel
        /// </summary>
        /// <param name="appInformation"></param>
        /// <param name="logger"></param>
        /// <param name="mediator"></param>
        /// <param name="registration"></param>
        public RegistrationViewModel(AppInformation appInformation, ICytaLin logger, IMediator mediator, IRegistrationManager registration) {
            Guard.ThrowIfNull(logger, nameof(logger));
            Guard.ThrowIfNull(registration, nameof(registration));
            Guard.ThrowIfNull(appInformation, nameof(appInformation));

            _logger = logger;
            _registrationManager = registration;
            _appInformation = appInformation;
            _mediator = mediator;

            _cancellationTokenSource = new CancellationTokenSource();
            _cancellationToken = _cancellationTokenSource.Token;


            _mediator.Register("ShowPleaseWaitView", ShowPleaseWaitView);
            _mediator.Register("ShowWaitingForActivation", ShowWaitingForActivationView);
            _mediator.Register("ShowOnlineRegistrationView", ShowOnlineRegistrationView);
            _mediator.Register("ShowSuccessView", ShowSuccessView);
            _mediator.Register("ShowUnlockKeyView", ShowUnlockKeyView);
            _mediator.Register("ShowFatalErrorView", ShowFatalError);
            _mediator.Register("ShowSoftErrorView", ShowSoftError);

            _mediator.Register("CloseOnlineRegistrationWindow", CloseRegistrationWindow);
            _mediator.Register("CloseRegistration", CloseRegistration);


            // Sets the first page before any registration status is known.
            ShowPleaseWaitView(null);
        }

        /// <summary>
        /// Mediator callback for "CloseRegistration", which RegistrationWindowViewModel.Close
        /// sends. It cancels pending online calls and then tells pollers to stop. It is a different
        /// method from the public parameterless CloseRegistration below.
        /// </summary>
        private void CloseRegistration(object obj) {
            _cancellationTokenSource.Cancel();
            _mediator.NotifyColleagues("StopPollingForActivation");
        }

        private void CloseRegistrationWindow(object obj) {
            // The event starts with an empty delegate, so raising it without subscribers does not
            // throw; the status passed is always Registered.
            CloseRegistrationWindowHandler(this, RegistrationStatus.Registered);
        }

        /// <summary>
        /// Registers the program online
        /// </summary>
        /// <returns></returns>
        public virtual async Task<RegistrationStatus> Register(CultureInfo cultureInfo) {
            Guard.ThrowIfNull(cultureInfo, nameof(cultureInfo));
            // A null culture faults the returned task before the manager is called.
            RegistrationStatus status = await _registrationManager.RegisterProgramOnline(_appInformation, cultureInfo, _cancellationToken);

            SetViewBasedOnRegistrationStatus(status);

            return status;
        }

        /// <summary>
        /// Closes the Registration
        /// </summary>
        /// <returns></returns>
        public virtual void CloseRegistration() {
            // Only cancels the token and sends no "StopPollingForActivation"; Dispose and
            // MelvaLioRegistrationViewModel call this overload.
            _cancellationTokenSource?.Cancel();
        }

        public void SetViewBasedOnRegistrationStatus(RegistrationStatus status) {
            // Any status not listed falls through to the online registration page, just like
            // Unregistered.
            switch (status) {
                case RegistrationStatus.Registered:
                    ShowSuccessView(null);
                    break;
                case RegistrationStatus.WaitingForActivation:
                    // Example: WaitingForActivation sends "RefreshUserInstance" with the manager's
                    // current user, then "StartPollingForActivation", then shows
                    // WaitingForActivationView.
                    _mediator.NotifyColleagues("RefreshUserInstance", _registrationManager.GetUser());
                    _mediator.NotifyColleagues("StartPollingForActivation");
                    ShowWaitingForActivationView(null);
                    break;
                case RegistrationStatus.Unregistered:
                    ShowOnlineRegistrationView(null);
                    break;
                default:
                    ShowOnlineRegistrationView(null);
                    break;
            }
        }

        public virtual async Task<RegistrationStatus> GetRegistrationStatus(CultureInfo cultureInfo) {
            // Makes the same manager call as Register, but leaves SelectedView unchanged and does
            // not check cultureInfo for null.
            return await _registrationManager.RegisterProgramOnline(_appInformation, cultureInfo, _cancellationToken);
        }

        public void ShowSoftError(object obj) {
            // Soft and fatal errors both show ErrorView and ignore the payload here;
            // ErrorViewModel takes the message from it.
            SelectedView = "ErrorView";
        }

        public void ShowFatalError(object obj) {
            SelectedView = "ErrorView";
        }

        public void ShowSuccessView(object obj) {
            SelectedView = "SuccessView";
        }

        public void ShowUnlockKeyView(object obj) {
            SelectedView = "UnlockKeyView";
        }

        public void ShowPleaseWaitView(object obj) {
            SelectedView = "PleaseWaitView";
        }

        public void ShowOnlineRegistrationView(object obj) {
            SelectedView = "OnlineRegistrationView";
        }

        public void ShowWaitingForActivationView(object obj) {
            SelectedView = "WaitingForActivationView";
        }

        #region IDisposable Support

        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// The flag makes cleanup run once. With disposing true it cancels through the public
        /// CloseRegistration, which a subclass may override.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (!disposedValue) {
                if (disposing) {
                    CloseRegistration();
                }
                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose() {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }

        /// <summary>
        /// The finalizer passes false, so it touches no managed objects.
        /// </summary>
        ~RegistrationViewModel() {
            Dispose(false);
        }

        #endregion IDisposable Support
    }
}
