/*
 * Online registration form bound to the IOnlineRegistrationViewModel held in PrinoTiaVMContainer.
 * It rebinds when a new instance is added and puts the cursor in the first-name box once loaded.
 */
using System.Windows;
using System.Windows.Controls;
using AlbeLix.Helper;
using PrinoTia.ViewModel.Interfaces.Pages;

namespace PrinoTia.View.Views.Default.Pages
{
    /// <summary>
    /// Interaction logic for OnlineRegistrationView.xaml
    /// </summary>
    public partial class OnlineRegistrationView : UserControl
    {
        public OnlineRegistrationView()
        {
            InitializeComponent();

            // The designer has no composed container, so binding is skipped there.
            if (DebugHelper.IsDesignTime()) return;

            DataContext = PrinoTiaVMContainer.Get<IOnlineRegistrationViewModel>();
            PrinoTiaVMContainer.RegisterForChanges<IOnlineRegistrationViewModel>(ViewModelChanged);
        }

        private void ViewModelChanged(ViewModelEventEnum arg1, object arg2)
        {
            if (arg1 != ViewModelEventEnum.Added) return;
            DataContext = arg2;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Any exception from Focus is swallowed, so a focus failure never stops the page from
            // loading.
            try
            {
                FirstNameTextBox.Focus();
            }
            catch
            { }
        } 
    }
}
