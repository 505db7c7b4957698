/*
 * Backs the online registration form: name and email fields, a terms checkbox, and commands to
 * register, open a link or switch to unlock-key entry. Every field setter reruns EvaluateStatus,
 * whose result gates RequestRegistrationCommand. A registration request shows a wait view and
 * tries RegisterProgramOnline. If that does not report Registered, it asks for an activation link
 * and maps the answer to a success, soft-error or fatal-error view. All view switches go out as
 * string tokens through the shared mediator; on success the current user is passed on before
 * polling is started.
 */
using AlbeLix.Commands;
using AlbeLix.Helper;
using AlbeLix.Models;
using AlbeLix.ViewModels;
using AbLanguage.Interface;
using AbLog.Commons.Interfaces;
using PrinoTia.Model.Interfaces;
using PrinoTia.Model.Providers.Interfaces;
using PrinoTia.Model.Registration.Remote.Models;
using PrinoTia.ViewModel.Interfaces.Pages;
using PrinoTia.ViewModel.Mediator.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace PrinoTia.ViewModel.ViewModels.Default.Pages
{
    public class OnlineRegistrationViewModel : BaseViewModel, IOnlineRegistrationViewModel
    {
        private IRegistrationManager _registrationManager;
        private IEmailValidationProvider _emailValidationProvider;
        private IMediator _mediator;
        private IAbLog _log;
        private AppInformation _appInformation;
        private CultureInfo _cultureInfo;
        /// <summary>
        /// The token comes from a source created in the constructor and is passed to both
        /// registration calls; nothing in this class cancels that source.
        /// </summary>
        private CancellationToken _cancellationToken;
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Loaded from the registration manager in the constructor and replaced by
        /// CreateUserIfNecessary's result when a registration starts; sent with RefreshUserInstance
        /// on success.
        /// </summary>
        private Model.Models.User _user;
        private AbLanguage.Interface.ILanguage _language;
        private string _firstName;

        public string FirstName
        {
            get => _firstName;
            set
            {
                SetProperty(ref _firstName, value);
                EvaluateStatus();
            }
        }


        private string _lastName;
        public string LastName
        {
            get => _lastName;
            set
            {
                SetProperty(ref _lastName, value);
                EvaluateStatus();
            }
        }

        private string _email;

        public string Email
        {
            get => _email;
            set
            {
                // Validation runs before the value is stored and EvaluateStatus runs after, so the
                // enabled state sees the new value together with its error entry.
                ValidateEmail(value);
                SetProperty(ref _email, value); EvaluateStatus();
            }
        }

        private void EvaluateStatus()
        {
            // Requires a non-blank email, no validation errors and accepted terms; names are not
            // required. Example: a valid email with terms unchecked gives false.
            IsRequestRegistrationCommandEnabled = !string.IsNullOrWhiteSpace(this.Email) && !this.HasErrors && this.TermsAccepted; ;

        }

        private string _applicationName;

        public string ApplicationName
        {
            get => _applicationName;
            set => SetProperty(ref _applicationName, value);
        }

        private bool _isRequestRegistrationCommandEnabled;
        public bool IsRequestRegistrationCommandEnabled
        {
            get => _isRequestRegistrationCommandEnabled;
            set => SetProperty(ref _isRequestRegistrationCommandEnabled, value);
        }

        private bool _termsAccepted;

        public bool TermsAccepted
        {
            get => _termsAccepted;
            set
            {
                SetProperty(ref _termsAccepted, value);
                EvaluateStatus();
            }
        }


        public ICommand RequestRegistrationCommand { get; set; }
        public ICommand OpenUrlCommand { get; set; }
        public ICommand ShowUnlockKeyViewCommand { get; set; }

        public OnlineRegistrationViewModel(
            IRegistrationManager registrationManager,
            IEmailValidationProvider emailValidationProvider,
            IMediator mediator,
            IAbLog log,
            AppInformation appInformation,
            CultureInfo cultureInfo,
            ILanguage language)
        {
            // The can-execute check reads the flag that EvaluateStatus keeps up to date.
            RequestRegistrationCommand = new RelayCommand(RequestRegistration, (x) => this.IsRequestRegistrationCommandEnabled);            
            ShowUnlockKeyViewCommand = new RelayCommand(ShowUnlockKeyView);
            OpenUrlCommand = new RelayCommand(OpenUrl);

            ApplicationName = appInformation.Title;

            this.IsRequestRegistrationCommandEnabled = false;

            // This runs EvaluateStatus; with Email still null, the result is false.
            this.TermsAccepted = false;
            _language = language;
                       
            _cancellationTokenSource = new CancellationTokenSource();
            _cancellationToken = _cancellationTokenSource.Token;

            _log = log;
            _mediator = mediator;
            _registrationManager = registrationManager;
            _user = _registrationManager.GetUser();
            // Prefill writes the backing fields directly, so no email validation, change
            // notification or EvaluateStatus runs; the email provider is only assigned after this.
            PrefillUserInformation(_user);
            _emailValidationProvider = emailValidationProvider;
            _cultureInfo = cultureInfo;
            _appInformation = appInformation;
        }

        private void PrefillUserInformation(Model.Models.User user)
        {
            if (user == null)
                return;

            _email = user.Email;
            _firstName = user.FirstName;
            _lastName = user.LastName;
        }
       
        private void ShowUnlockKeyView(object obj)
        {
            _mediator.NotifyColleagues("ShowUnlockKeyView");
        }

        private void OpenUrl(object obj)
        {
            var url = obj as string;

            // A null, non-string or blank parameter is ignored; launch failures are logged, not
            // rethrown.
            if (string.IsNullOrWhiteSpace(url))
                return;

            try
            {
                InternetHelper.OpenUrl(url);
            }
            catch (Exception e)
            {
                _log.Error("Error while launching url", e);
            }

        }
      
        public void RequestRegistration(object obj)
        {            
            // StartRegistration is not awaited. The continuation runs only if it faults, logging
            // the error and showing the fatal error view; success and cancellation skip it.
            StartRegistration().ContinueWith((task) => {
                _log.Fatal("Online Registration failed completely", task.Exception);
                _mediator.NotifyColleagues("ShowFatalErrorView");
                return;
            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        private async Task StartRegistration()
        {
            // The wait view is requested before any remote call, so it is shown during the awaits.
            _mediator.NotifyColleagues("ShowPleaseWaitView");
            
            // The user is built or updated from the form first, because both remote calls take it.
            _user = CreateUserIfNecessary(_user);
           
            // When online registration already reports Registered, no activation link is sent.
            if (Model.Registration.Enums.RegistrationStatus.Registered == await _registrationManager.RegisterProgramOnline(_appInformation, _cultureInfo, _cancellationToken, _user))
            {
                _mediator.NotifyColleagues("ShowSuccessView");
                return;
            }

          var activationResponse = await _registrationManager.SendActivationLink(_user, _appInformation, _cultureInfo, _cancellationToken);

            // InvalidInformation is the only soft error. Access-token, rate-limit and server
            // errors are fatal, and Created leads to waiting for activation. Any other value shows
            // the fatal view with no response attached.
            switch (activationResponse.ActivationLinkStatus)
            {
                case Model.Registration.Remote.Enums.ActivationLinkStatus.InvalidInformation: // minor error
                    SoftError(activationResponse);
                    break;
                case Model.Registration.Remote.Enums.ActivationLinkStatus.InvalidAccessToken: // fatal error
                    FatalError(activationResponse);
                    break;
                case Model.Registration.Remote.Enums.ActivationLinkStatus.TooManyRequests:
                    FatalError(activationResponse);
                    break;
                case Model.Registration.Remote.Enums.ActivationLinkStatus.ServerError:
                    FatalError(activationResponse);
                    break;
                case Model.Registration.Remote.Enums.ActivationLinkStatus.Created: // waitForActivation Success
                    Success(activationResponse);
                    break;
                default:
                    FatalError(null);
                    break;
            }
        }

        private void Success(SendActivationLinkResponse response)
        {           
            // Order matters: the waiting view model takes its user from RefreshUserInstance before
            // StartPollingForActivation makes it read that user's email.
            _mediator.NotifyColleagues("RefreshUserInstance",_user);

            _mediator.NotifyColleagues("ShowWaitingForActivation");

            // now starts the task to poll for the answer.
            _mediator.NotifyColleagues("StartPollingForActivation");
        }

        private void SoftError(SendActivationLinkResponse response)
        {
            // The response is passed as the notification argument.
            _mediator.NotifyColleagues("ShowSoftErrorView",response);
        }

        private void FatalError(SendActivationLinkResponse response)
        {
            _mediator.NotifyColleagues("ShowFatalErrorView", response);
        }

        private Model.Models.User CreateUserIfNecessary(Model.Models.User user)
        {
            var us = user;

            // A missing user is created from the current form fields.
            if (us == null)
            {
                us = new Model.Models.User()
                {
                    Email = Email,
                    FirstName = FirstName,
                    LastName = LastName
                };
            }

            // An existing user keeps its stored names; only the email is synced, and it is
            // overwritten when blank or different from the form's Email.
            if (String.IsNullOrWhiteSpace(us.Email) || !String.Equals(Email, us.Email))
            {
                us.Email = Email;
            }

            return us;
        }

        private bool ValidateEmail(string value, [CallerMemberName] string propertyName = null)
        {
            // propertyName comes from CallerMemberName, so a call from the Email setter records
            // errors under "Email".
            if (string.IsNullOrEmpty(propertyName))
                throw new ArgumentNullException();

            // The previous error for the property is dropped first, so at most one message list
            // exists per key; ErrorsChanged fires on both outcomes.
            if (this.PropErrors.ContainsKey(propertyName))
                this.PropErrors.Remove(propertyName);

            if (!_emailValidationProvider.IsEmailValid(value))
            {
                this.PropErrors.Add(propertyName, new List<string>() { _language.GetTranslation("PrinoTia", "PrinoTia.ErrorEmail") });
                InvokeErrorsChanged(propertyName);
                return false;

            }

            InvokeErrorsChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Same pattern as ValidateEmail, for a boolean: anything but true records the translated
        /// terms error under the calling property's name.
        /// </summary>
        private bool ValidateTerms(bool value, [CallerMemberName] string propertyName = null)
        {
            if (string.IsNullOrEmpty(propertyName))
                throw new ArgumentNullException();

            if (this.PropErrors.ContainsKey(propertyName))
                this.PropErrors.Remove(propertyName);

            if (!(value == true))
            {
                this.PropErrors.Add(propertyName, new List<string>() { _language.GetTranslation("PrinoTia", "PrinoTia.ErrorTerms")});
                InvokeErrorsChanged(propertyName);
                return false;

            }

            InvokeErrorsChanged(propertyName);
            return true;
        }
    }
}
