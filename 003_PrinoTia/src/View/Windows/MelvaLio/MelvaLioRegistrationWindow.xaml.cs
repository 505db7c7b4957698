/*
 * MelvaLio registration window, with the same wiring as the default one: it binds to the window
 * view model from the container and closes on the registration view model's close event.
 */
using PrinoTia.ViewModel.Interfaces;
using System.Windows;
using System.Windows.Controls;

namespace PrinoTia.View.Windows.MelvaLio
{
    public partial class MelvaLioRegistrationWindow : Window
    {
        private IRegistrationViewModel _registrationViewModel;
        private IRegistrationWindowViewModel _registrationWindowViewModel;

        public MelvaLioRegistrationWindow()
        {
            InitializeComponent();
            _registrationWindowViewModel = PrinoTiaVMContainer.Get<IRegistrationWindowViewModel>();
            DataContext = _registrationWindowViewModel;

            _registrationViewModel = PrinoTiaVMContainer.Get<IRegistrationViewModel>();
            // Closing through this event returns control from ShowDialog to StartRegistration.
            _registrationViewModel.CloseRegistrationWindowHandler += _registrationViewModel_CloseRegistrationWindowHandler;
        }

        private void _registrationViewModel_CloseRegistrationWindowHandler(object sender, Model.Registration.Enums.RegistrationStatus e)
        {
            Close();
        }

        private void Window_Closed(object sender, System.EventArgs e)
        {
            // Called on every close, including closes triggered by the event above.
            _registrationWindowViewModel?.Close();
        }
    }
}
