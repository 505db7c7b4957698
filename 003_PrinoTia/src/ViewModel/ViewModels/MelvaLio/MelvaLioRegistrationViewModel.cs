/*
 * Extends the default registration view model so that closing the dialog registers the program
 * offline when it is not registered yet. It registers its own "CloseRegistration" callback on the
 * same mediator the base class uses. After the offline step it cancels the base token through the
 * base's public CloseRegistration.
 */
using System.Threading;
using AlbeLix.Models;

using CytaLin.Commons.Interfaces;

using PrinoTia.Model.Enums;
using PrinoTia.Model.Interfaces;
using PrinoTia.Model.Registration.Remote.Interfaces;
using PrinoTia.ViewModel.Mediator.Interfaces;
using PrinoTia.ViewModel.ViewModels.Default;

namespace PrinoTia.ViewModel.ViewModels.MelvaLio {
    /// <summary>
    /// ViewModel for the registration
    /// </summary>
    public class MelvaLioRegistrationViewModel : RegistrationViewModel {

        private IRegistrationManager _registrationManager;
        private ICytaLin _logger;
        private IMediator _mediator;
        private AppInformation _appInformation;
        private CancellationTokenSource _cancellationTokenSource;
        private CancellationToken _cancellationToken;

        /// <summary>
        /// Constructor for ViewModel
        /// </summary>
        /// <param name="appInformation"></param>
        /// <param name="logger"></param>
        /// <param name="mediator"></param>
        /// <param name="registration"></param>
        public MelvaLioRegistrationViewModel(AppInformation appInformation, ICytaLin logger, IMediator mediator, IRegistrationManager registration) : base(appInformation, logger, mediator, registration) {
            _appInformation = appInformation;
            _logger = logger;
            _mediator = mediator;
            _registrationManager = registration;

            _cancellationTokenSource = new CancellationTokenSource();
            _cancellationToken = _cancellationTokenSource.Token;

            mediator.Register("CloseRegistration", CloseRegistration);
        }

        private void CloseRegistration(object obj) {
            // Offline registration happens only when the manager reports no existing registration,
            // so closing after a successful online registration adds no offline one.
            if (!_registrationManager.GotRegisteredAlready(_appInformation)) {
                _registrationManager.RegisterProgramOffline(_appInformation);
            }

            // Calls the parameterless base method, which only cancels the base token; the base's
            // private callback for the same message is a separate registration.
            base.CloseRegistration();
        }
    }
}
