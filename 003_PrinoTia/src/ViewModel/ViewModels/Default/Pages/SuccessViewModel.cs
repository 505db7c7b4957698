/*
 * Page view model whose single Done command asks, through the mediator, to close the online
 * registration window.
 */
using AlbeLix.Commands;
using AlbeLix.ViewModels;
using PrinoTia.Model.Registration.Enums;
using PrinoTia.ViewModel.Interfaces.Pages;
using PrinoTia.ViewModel.Mediator.Interfaces;
using System.Windows.Input;

namespace PrinoTia.ViewModel.ViewModels.Default.Pages
{
    public class SuccessViewModel : BaseViewModel, ISuccessViewModel
    {
        private IMediator _mediator;

        public ICommand DoneCommand { get; set; }

        public SuccessViewModel(IMediator mediator)
        {
            _mediator = mediator;
            this.DoneCommand = new RelayCommand(Done);
        }

        /// <summary>
        /// RegistrationStatus.Registered is passed as the argument to whatever handles
        /// CloseOnlineRegistrationWindow.
        /// </summary>
        private void Done(object obj)
        {
            // close online registration window
            _mediator.NotifyColleagues("CloseOnlineRegistrationWindow", RegistrationStatus.Registered);
        }
    }
}
