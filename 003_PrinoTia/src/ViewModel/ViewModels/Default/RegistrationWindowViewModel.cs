/*
 * Lets the registration window request a close by sending "CloseRegistration" through the
 * mediator. RegistrationViewModel registers a callback under that name that cancels pending calls
 * and stops activation polling.
 */
using PrinoTia.Helper;
using PrinoTia.ViewModel.Interfaces;
using PrinoTia.ViewModel.Mediator.Interfaces;

namespace PrinoTia.ViewModel.ViewModels.Default {
    public class RegistrationWindowViewModel : IRegistrationWindowViewModel {

        private IMediator _mediator;

        public RegistrationWindowViewModel(IMediator mediator) {
            Guard.ThrowIfNull(mediator, nameof(mediator));
            _mediator = mediator;
        }

        public void Close() {
            _mediator.NotifyColleagues("CloseRegistration");
        }
    }
}
