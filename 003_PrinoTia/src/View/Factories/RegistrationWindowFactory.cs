/*
 * Builds the MelvaLio or the default variant of the registration window and of its window view
 * model from one enum value. Any unlisted value falls back to the default classes. The view model
 * gets the mediator that its Close method uses to send "CloseRegistration".
 */
using System.Windows;

using PrinoTia.Model.Enums;
using PrinoTia.View.Windows;
using PrinoTia.View.Windows.MelvaLio;
using PrinoTia.ViewModel.Interfaces;
using PrinoTia.ViewModel.Mediator.Interfaces;
using PrinoTia.ViewModel.ViewModels.Default;
using PrinoTia.ViewModel.ViewModels.MelvaLio;

namespace PrinoTia.View.Factories {
    public static class RegistrationWindowFactory {

        /// <summary>
        /// Any value other than MelvaLio, including unknown ones, gets the default window.
        /// </summary>
        public static Window GetNewRegistrationWindowInstance(PrinoTiaTypeEnum registrationType) {
            switch (registrationType) {
                case PrinoTiaTypeEnum.MelvaLio:
                    return new MelvaLioRegistrationWindow();
                case PrinoTiaTypeEnum.Default:
                default:
                    return new DefaultRegistrationWindow();
            }
        }

        /// <summary>
        /// Uses the same cases as the window method above. When adding a type, update both switches
        /// together, or one type gets a window from one variant and a view model from the other.
        /// </summary>
        public static IRegistrationWindowViewModel GetNewRegistrationWindowViewModel(PrinoTiaTypeEnum registrationType, IMediator mediator) {
            switch (registrationType) {
                case PrinoTiaTypeEnum.MelvaLio:
                    return new MelvaLioRegistrationWindowViewModel(mediator);
                case PrinoTiaTypeEnum.Default:
                default:
                    return new RegistrationWindowViewModel(mediator);
            }
        }
    }
}
