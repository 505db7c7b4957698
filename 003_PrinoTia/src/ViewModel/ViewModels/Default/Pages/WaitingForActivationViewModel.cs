/*
 * Drives the wait-for-activation page by polling a remote service every three seconds until the
 * user's status is no longer NotInNewsletter or polling is cancelled. It listens on the shared
 * mediator for RefreshUserInstance, which supplies the user whose email is polled, and for the
 * start and stop polling tokens. The online registration page sends the user first and then starts
 * polling. A cancel from Change or a stop message returns to the online registration view. A final
 * Ok status shows the success view, and other known statuses show the soft error view. Resend asks
 * for a new activation link without stopping the loop.
 */
using AlbeLix.Commands;
using AlbeLix.Models;
using AlbeLix.ViewModels;
using AbLog.Commons.Interfaces;
using PrinoTia.Model.Interfaces;
using PrinoTia.Model.Registration.Remote.Enums;
using PrinoTia.Model.Registration.Remote.Interfaces;
using PrinoTia.Model.Registration.Remote.Models;
using PrinoTia.ViewModel.Interfaces.Pages;
using PrinoTia.ViewModel.Mediator.Interfaces;
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace PrinoTia.ViewModel.ViewModels.Default.Pages
{
    public class WaitingForActivationViewModel : BaseViewModel, IWaitingForActivationViewModel
    {
        private IAbLog _log;
        private IMediator _mediator;
        private IRegistrationManager _registrationManager;
        private AppInformation _appInformation;
        private CultureInfo _cultureInfo;
        private CancellationToken _cancellationToken;
        private CancellationTokenSource _cancellationTokenSource;
        private Model.Models.User _user;
        /// <summary>
        /// Delay in milliseconds between polls, passed to Task.Delay.
        /// </summary>
        private const int POLLING_INTERVALL = 3000;
        /// <summary>
        /// Set by Change; after a cancel, every value currently leads to the same view.
        /// </summary>
        private ViewModel.Enums.ActivationCancelledReason _activationCancelledReason;
        private IRemoteRegistrationService _remoteRegistrationService;

        public string UserEmail 
        {
            get
            {
                if (_user == null)
                    return string.Empty;

                return _user.Email;
            }
            // With no user yet, the assigned value is dropped and no notification is raised.
            set
            {
                if (_user != null)
                {
                    _user.Email = value;
                    InvokePropertyChanged("UserEmail");
                }
                
            }
        }

       
        public ICommand ChangeCommand { get; set; }
        public ICommand ResendCommand { get; set; }

        public WaitingForActivationViewModel(
            IAbLog log, 
            IMediator mediator, 
            IRegistrationManager registrationManager,
            IRemoteRegistrationService remoteRegistrationService,
            AppInformation appInformation,
            CultureInfo cultureInfo)
        {
            _log = log;
            _mediator = mediator;
            _registrationManager = registrationManager;
            _appInformation = appInformation;
            _cultureInfo = cultureInfo;
            _activationCancelledReason = Enums.ActivationCancelledReason.None;
            _remoteRegistrationService = remoteRegistrationService;
            // These tokens let other view models feed the user and start or stop polling; Change
            // cancels directly instead.
            _mediator.Register("RefreshUserInstance", RefreshUserInstance);
            _mediator.Register("StartPollingForActivation", StartPollingHandler);
            _mediator.Register("StopPollingForActivation", StopPollingHandler);

            ChangeCommand = new RelayCommand(Change);
            ResendCommand = new RelayCommand(Resend);
        }

        private void RefreshUserInstance(object obj)
        {           
            // A non-User argument yields null, which clears the current user without a
            // notification.
            _user = obj as Model.Models.User;

            if (_user != null)
                InvokePropertyChanged("UserEmail");
        }

        private void StopPollingHandler(object obj)
        {
            StopPolling(null);
        }

        private void StartPollingHandler(object obj)
        {
            // Not awaited; faults that escape StartPolling are only logged, with no view change.
            StartPolling().
                ContinueWith((result) => {
                    _log?.Error(result.Exception);
                }, TaskContinuationOptions.OnlyOnFaulted);
        }



        private void StopPolling(object obj)
        {
            _cancellationTokenSource?.Cancel();          
        }

        private async Task StartPolling()
        {
            
            // A fresh source is created for each run, so an earlier cancel does not end a new
            // poll; Change and StopPolling cancel whichever source is current.
            _cancellationTokenSource = new CancellationTokenSource();
            _cancellationToken = _cancellationTokenSource.Token;

            IsUserInNewsletterResponse newsletterResponse = null;
          
            do
            {
                try
                {
                    // Each pass makes one request and then waits POLLING_INTERVALL ms, even when
                    // the answer already ends the loop. Example: three NotInNewsletter answers
                    // followed by Ok mean four requests and four 3 s delays, about 12 s plus
                    // request time, before ShowSuccessView.
                    newsletterResponse = await _remoteRegistrationService.IsUserInNewsletter(_user.Email, _appInformation, _cultureInfo, _cancellationToken);

                    try
                    {
                        // A cancel during the delay is caught and logged below; the loop condition
                        // then sees the cancelled token and exits.
                        await Task.Delay(POLLING_INTERVALL, _cancellationToken);
                    }
                    catch (TaskCanceledException tcexec)
                    {
                        // we dont need to do something here, to gracefully exit the task process the cancellationtoken
                        _log.Info("Task got cancelled by user.", tcexec);
                    }

                }
                catch (OperationCanceledException) when (_cancellationToken.IsCancellationRequested)
                {
                    // Change or StopPolling cancelled the request in flight; handled as a cancel below.
                    break;
                }
                catch (Exception e)
                {
                    // Any other failure, including reading the email of a null user, is logged,
                    // shows the soft error view and ends polling.
                    _log.Error("Error while checking RegistrationStatus", e);
                    _mediator.NotifyColleagues("ShowSoftErrorView");
                    return;
                }
            } while (newsletterResponse.UserInNewsletterStatus == UserInNewsletterStatus.NotInNewsletter && !_cancellationToken.IsCancellationRequested);

            // Cancellation wins over any status already received, so a cancel during the final
            // delay still returns to the online registration form.
            if (_cancellationTokenSource.IsCancellationRequested == true)
            {
                switch (_activationCancelledReason)
                {
                    case Enums.ActivationCancelledReason.None:
                        _mediator.NotifyColleagues("ShowOnlineRegistrationView");
                        break;
                    case Enums.ActivationCancelledReason.ChangeEmailAddress:
                        _mediator.NotifyColleagues("ShowOnlineRegistrationView");
                        break;
                    case Enums.ActivationCancelledReason.ResendEmail:
                        _mediator.NotifyColleagues("ShowOnlineRegistrationView");
                        break;
                    case Enums.ActivationCancelledReason.Error:
                        _mediator.NotifyColleagues("ShowOnlineRegistrationView");
                        break;
                    default: // user canceled my moving away from this view to an other one.
                        _mediator.NotifyColleagues("ShowOnlineRegistrationView");
                        break;
                }
                return;
            }

            // Ok shows success; Deleted, Banned and the temporary ban show the soft error view;
            // other values change nothing.
            switch (newsletterResponse.UserInNewsletterStatus)
            {
                case UserInNewsletterStatus.Ok:
                    _mediator.NotifyColleagues("ShowSuccessView");
                    break;
                case UserInNewsletterStatus.Deleted:
                case UserInNewsletterStatus.NotInNewsletter:
                case UserInNewsletterStatus.Banned:
                case UserInNewsletterStatus.TemprorarilyBanned:
                    _mediator.NotifyColleagues("ShowSoftErrorView");
                    break;
                default:
                    break;
            }

        }

        public void Change(object obj)
        {
            _activationCancelledReason = Enums.ActivationCancelledReason.ChangeEmailAddress;
            
            // Expects StartPolling to have run, since the source is only created there; the loop
            // then ends and the online registration view is shown.
            _cancellationTokenSource.Cancel();           
        }

        /// <summary>
        /// The task is not awaited; a failure is logged and shown as a soft error.
        /// </summary>
        public void Resend(object obj)
        {            
            // Uses the current polling token and does not stop polling; a cancelled result skips
            // the continuation, which handles faults only.
            _registrationManager.SendActivationLink(_user, _appInformation, _cultureInfo, _cancellationToken).
                ContinueWith((result) => {
                    _log?.Error("Error while resending the activation link", result.Exception);
                    _mediator.NotifyColleagues("ShowSoftErrorView");
                }, TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
