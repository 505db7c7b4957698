/*
 * Internal window view model for the MelvaLio variant. Close sends "CloseRegistration", which
 * MelvaLioRegistrationViewModel answers by registering offline if needed before cancelling.
 */
using PrinoTia.Helper;
using PrinoTia.ViewModel.Interfaces;
using PrinoTia.ViewModel.Mediator.Interfaces;

namespace PrinoTia.ViewModel.ViewModels.MelvaLio {
    internal class MelvaLioRegistrationWindowViewModel : IRegistrationWindowViewModel {

        private IMediator _mediator;

        public MelvaLioRegistrationWindowViewModel(IMediator mediator) {
            Guard.ThrowIfNull(mediator, nameof(mediator));
            _mediator = mediator;
        }

        public void Close() {
            _mediator.NotifyColleagues("CloseRegistration");
        }
    }
}
