/*
 * Backs the error page. It listens on the mediator for the soft and fatal error messages and
 * copies the customer message from a SendActivationLinkResponse payload into CustomerErrorMessage.
 * It also offers commands to retry and to open a link. Retrying sends "ShowOnlineRegistrationView"
 * back through the mediator, and RegistrationViewModel registers that name to switch its
 * SelectedView.
 */
using System;
using System.Windows.Input;

using AlbeLix.Commands;
using AlbeLix.Helper;
using AlbeLix.ViewModels;

using CytaLin.Commons.Interfaces;

using PrinoTia.Model.Registration.Remote.Models;
using PrinoTia.ViewModel.Interfaces.Pages;
using PrinoTia.ViewModel.Mediator.Interfaces;

namespace PrinoTia.ViewModel.ViewModels.Default.Pages {
    public class ErrorViewModel : BaseViewModel, IErrorViewModel {

        /// <summary>
        /// Customer error message to show to the customer whenever a registration errors occurs
        /// </summary>
        private string _customerErrorMessage;

        private IMediator _mediator;
        private ICytaLin _log;

        private string _contactUrl;

        public string CustomerErrorMessage {
            get { return _customerErrorMessage; }
            set { SetProperty(ref _customerErrorMessage, value); }
        }

        public string ContactUrl {
            get { return _contactUrl; }
            set { SetProperty(ref _contactUrl, value); }
        }

        public ICommand TryAgainCommand { get; set; }

        public ICommand OpenUrlCommand { get; set; }

        /// <summary>
        /// ViewModel constructor
        /// </summary>
        public ErrorViewModel(ICytaLin log, IMediator mediator, string contactUrl) {
            _mediator = mediator;
            _log = log;
            // The value is written straight to the backing field, so no property change is raised
            // during construction.
            _contactUrl = contactUrl;

            // RegistrationViewModel registers the same two message names to switch SelectedView to
            // "ErrorView"; this class only supplies the text.
            _mediator.Register("ShowFatalErrorView", FatalErrorView);
            _mediator.Register("ShowSoftErrorView", SoftErrorView);

            TryAgainCommand = new RelayCommand(TryAgain);
            OpenUrlCommand = new RelayCommand(OpenUrl);
        }

        private void OpenUrl(object obj) {
            // The URL comes from the command parameter; a parameter that is not a string, or is
            // null or blank, makes the command do nothing.
            string url = obj as string;
            if (string.IsNullOrWhiteSpace(url)) {
                return;
            }

            try {
                InternetHelper.OpenUrl(url);
            } catch (Exception ex) {
                _log.Error("Error while launching url", ex);
            }
        }

        private void TryAgain(object obj) {
            _mediator.NotifyColleagues("ShowOnlineRegistrationView");
        }

        /// <summary>
        /// Callback for presenting the soft error view
        /// </summary>
        /// <param name="obj"></param>
        private void SoftErrorView(object obj) {
            var tmpRegistrationResponse = obj as SendActivationLinkResponse;

            // A payload of any other type, or null, leaves the previously shown message unchanged.
            if (tmpRegistrationResponse != null) {
                CustomerErrorMessage = tmpRegistrationResponse.CustomerMessage;
            }
        }

        /// <summary>
        /// Callback for presenting the fatal error view
        /// </summary>
        /// <param name="obj"></param>
        private void FatalErrorView(object obj) {
            // Fatal errors are handled exactly like soft ones; only the message name they arrive
            // under differs.
            var tmpRegistrationResponse = obj as SendActivationLinkResponse;

            if (tmpRegistrationResponse != null) {
                CustomerErrorMessage = tmpRegistrationResponse.CustomerMessage;
            }
        }
    }
}
