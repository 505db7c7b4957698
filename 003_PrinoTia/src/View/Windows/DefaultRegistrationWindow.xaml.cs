/*
 * Default modal registration window. It binds to the window view model, closes itself when the
 * registration view model raises its close event, and tells the window view model when it has
 * closed.
 */
using PrinoTia.ViewModel.Interfaces;
using System.Windows;
using System.Windows.Controls;

namespace PrinoTia.View.Windows
{
    /// <summary>
    /// Interaction logic for DefaultRegistrationWindow.xaml
    /// </summary>
    public partial class DefaultRegistrationWindow : Window
    {
        private IRegistrationWindowViewModel _registrationWindowViewModel;
        private IRegistrationViewModel _registrationViewModel;
        private IRegistrationWindowViewModel _viewModel;

        public DefaultRegistrationWindow()
        {
            InitializeComponent();
            // The container must already hold both view models, since the code below dereferences
            // the registration view model directly.
            _registrationWindowViewModel = PrinoTiaVMContainer.Get<IRegistrationWindowViewModel>();
            DataContext = _registrationWindowViewModel;

            _registrationViewModel = PrinoTiaVMContainer.Get<IRegistrationViewModel>();
            // Lets the registration view model close this window, which ends the ShowDialog call
            // in StartRegistration.
            _registrationViewModel.CloseRegistrationWindowHandler += _registrationViewModel_CloseRegistrationWindowHandler;
        }

        private void _registrationViewModel_CloseRegistrationWindowHandler(object sender, Model.Registration.Enums.RegistrationStatus e)
        {
            Close();
        }

        private void Window_Closed(object sender, System.EventArgs e)
        {
            // Runs for every way the window closes, so the view model is told either way.
            _registrationWindowViewModel?.Close();
        }
    }
}
