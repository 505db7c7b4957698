/*
 * Empty view model for the initializing page; it adds nothing to BaseViewModel except its
 * interface.
 */
using AlbeLix.ViewModels;

using PrinoTia.Model.Enums;
using PrinoTia.ViewModel.Interfaces.Pages;

namespace PrinoTia.ViewModel.ViewModels.Default.Pages {
    public class InitializingRegistrationViewModel : BaseViewModel, IInitializingRegistrationViewModel {
    }
}
