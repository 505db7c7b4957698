using AlbeLix.Models;

using CytaLin.Commons.Interfaces;

using PrinoTia.Model.Enums;
using PrinoTia.Model.Interfaces;
using PrinoTia.ViewModel.Interfaces;
using PrinoTia.ViewModel.Mediator.Interfaces;
using PrinoTia.ViewModel.ViewModels.Default;
using PrinoTia.ViewModel.ViewModels.MelvaLio;

namespace PrinoTia.ViewModel.Factories {
    public static class RegistrationViewModelFactory {

        /// <summary>
        /// Any type other than MelvaLio gets the default view model. The MelvaLio one adds an offline
        /// registration when the dialog is closed.
        /// </summary>
        public static IRegistrationViewModel GetNewRegistrationViewModel(PrinoTiaTypeEnum registrationType, AppInformation appInformation, ICytaLin logger, IMediator mediator, IRegistrationManager registration) {
            switch (registrationType) {
                case PrinoTiaTypeEnum.MelvaLio:
                    return new MelvaLioRegistrationViewModel(appInformation, logger, mediator, registration);
                case PrinoTiaTypeEnum.Default:
                default:
                    return new RegistrationViewModel(appInformation, logger, mediator, registration);
            }
        }
    }
}
