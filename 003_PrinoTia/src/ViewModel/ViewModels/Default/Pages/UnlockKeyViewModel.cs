/*
 * Backs the offline unlock page, where the user enters an unlock code and accepts the terms.
 * UnlockCodeCommand is enabled only when the validation provider accepts the code for this app's
 * name, no validation errors exist and the terms are accepted. Each change to the code stores it,
 * records or clears an error entry, and then reevaluates the enabled state. Running the command
 * registers the program offline on a separate task and then asks the mediator for the success
 * view; a fault shows the fatal error view instead. The other commands switch back to online
 * registration or open a link.
 */
using AlbeLix.Commands;
using AlbeLix.Helper;
using AlbeLix.Models;
using AlbeLix.ViewModels;
using AbLanguage.Interface;
using AbLog.Commons.Interfaces;
using PrinoTia.Helper;
using Guard = PrinoTia.Helper.Guard;
using PrinoTia.Model.Interfaces;
using PrinoTia.Model.Providers.Interfaces;
using PrinoTia.ViewModel.Interfaces.Pages;
using PrinoTia.ViewModel.Mediator.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;

namespace PrinoTia.ViewModel.ViewModels.Default.Pages
{
    public class UnlockKeyViewModel : BaseViewModel, IUnlockKeyViewModel
    {
        private AppInformation _appInformation;
        private CultureInfo _cultureInfo;
        private IAbLog _log;
        private IMediator _mediator;
        private IUnlockKeyValidationProvider _unlockKeyValidationProvider;
        private IRegistrationManager _registrationManager;
        private string _contactUrl;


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

        private void EvaluateStatus()
        {
            // Example: a key the provider accepts, with terms unchecked, leaves the command
            // disabled until TermsAccepted becomes true.
            IsUnlockCodeCommandEnabled = 
                this._unlockKeyValidationProvider.ValidateUnlockKey(_appInformation.AppName, UnlockCode) 
                && !this.HasErrors 
                && this.TermsAccepted;
        }

        private string _unlockCode;
        public string UnlockCode
        {
            get => _unlockCode;
            set
            {
                // The value is stored before it is validated; EvaluateStatus runs last, so it sees
                // the fresh error entry.
                SetProperty(ref _unlockCode, value);
                ValidateUnlockKey(value);
                EvaluateStatus();
            }
        }

        private bool _isUnlockCodeCommandEnabled;
        public bool IsUnlockCodeCommandEnabled
        {
            get => _isUnlockCodeCommandEnabled;
            set => SetProperty(ref _isUnlockCodeCommandEnabled, value);
        }

        public string ContactUrl
        {
            get => _contactUrl;
            set => SetProperty(ref _contactUrl, value);
        }

        private AbLanguage.Interface.ILanguage _language;
        private string _applicationTitle;

        public string ApplicationTitle
        {
            get => _applicationTitle;
            set => SetProperty(ref _applicationTitle, value);
        }

        public ICommand ShowOnlineRegistrationViewCommand { get; set; }
        public ICommand UnlockCodeCommand { get; set; }
        public ICommand OpenUrlCommand { get; set; }

        public UnlockKeyViewModel(
             IUnlockKeyValidationProvider unlockKeyValidationProvider,
             IMediator mediator, 
             IAbLog log, 
             IRegistrationManager registrationManager, 
             AppInformation appInformation, 
             CultureInfo cultureInfo, 
             AbLanguage.Interface.ILanguage language, 
             string contactUrl)
        {
            // These six dependencies are checked; cultureInfo and contactUrl are not.
            Guard.ThrowIfNull(unlockKeyValidationProvider, nameof(unlockKeyValidationProvider));
            Guard.ThrowIfNull(mediator, nameof(mediator));
            Guard.ThrowIfNull(log, nameof(log));
            Guard.ThrowIfNull(appInformation, nameof(appInformation));
            Guard.ThrowIfNull(registrationManager, nameof(registrationManager));
            Guard.ThrowIfNull(language, nameof(language));

            UnlockCodeCommand = new RelayCommand(UnlockProgram, (x) => this.IsUnlockCodeCommandEnabled);
            ShowOnlineRegistrationViewCommand = new RelayCommand(ShowOnlineRegistrationView);
            OpenUrlCommand = new RelayCommand(OpenUrl);

            // Starts disabled; the first UnlockCode or TermsAccepted change reevaluates it.
            IsUnlockCodeCommandEnabled = false;

            _language = language;
            _registrationManager = registrationManager;
            _unlockKeyValidationProvider = unlockKeyValidationProvider;
            _mediator = mediator;
            _log = log;
            _appInformation = appInformation;
            _cultureInfo = cultureInfo;
            // The backing field is written directly, so no change notification fires for
            // ContactUrl here, unlike ApplicationTitle below.
            _contactUrl = contactUrl;

            ApplicationTitle = _appInformation.Title;
        }

        public void OpenUrl(object obj)
        {
            var url = obj as string;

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


        public void UnlockProgram(object obj)
        {
            // Not awaited; only a faulted task reaches the continuation, which logs the error and
            // shows the fatal error view.
            StartOfflineRegistration().
                ContinueWith((task) => {
                    _log.Fatal("Online Registration failed completely", task.Exception);
                    _mediator.NotifyColleagues("ShowFatalErrorView");
                    return;
                }, TaskContinuationOptions.OnlyOnFaulted);
        }

        private Task StartOfflineRegistration()
        {
            // ShowSuccessView is sent after RegisterProgramOffline returns without throwing; an
            // exception skips it and faults the returned task.
            return Task.Factory.StartNew(() =>
            {
                _registrationManager.RegisterProgramOffline(_appInformation);

                _mediator.NotifyColleagues("ShowSuccessView");
            });
        }

        public void ShowOnlineRegistrationView(object obj)
        {
            _mediator.NotifyColleagues("ShowOnlineRegistrationView");
        }

        
        private bool ValidateUnlockKey(string value, [CallerMemberName] string propertyName = null)
        {
            if (string.IsNullOrEmpty(propertyName))
                throw new ArgumentNullException();

            // Any previous error for this property is removed first; ErrorsChanged fires whether
            // the key passes or fails.
            if (this.PropErrors.ContainsKey(propertyName))
                this.PropErrors.Remove(propertyName);

            // The app name from AppInformation is passed with the key, so the key is judged
            // against this program.
            if (!_unlockKeyValidationProvider.ValidateUnlockKey(_appInformation.AppName, value))
            {
                this.PropErrors.Add(propertyName, new List<string>() { _language.GetTranslation("PrinoTia", "PrinoTia.ValidateUnlockKey") });
                InvokeErrorsChanged(propertyName);
                return false;

            }

            InvokeErrorsChanged(propertyName);
            return true;
        }


    }
}
