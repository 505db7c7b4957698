/*
 * Default registration container, bound to the IRegistrationViewModel stored in
 * PrinoTiaVMContainer. Each view instance registers its own callback, because the container treats
 * only the same method on the same instance as a duplicate.
 */
using PrinoTia.ViewModel.Interfaces;
using System.Windows.Controls;

namespace PrinoTia.View.Views
{
    /// <summary>
    /// Interaction logic for RegistrationContainerView.xaml
    /// </summary>
    public partial class RegistrationContainerView : UserControl
    {
        public RegistrationContainerView()
        {
            InitializeComponent();
            DataContext = PrinoTiaVMContainer.Get<IRegistrationViewModel>();
            PrinoTiaVMContainer.RegisterForChanges<IRegistrationViewModel>(ViewModelChanged);
        }

        private void ViewModelChanged(ViewModelEventEnum arg1, object arg2)
        {
            if (arg1 != ViewModelEventEnum.Added) return;
            DataContext = arg2;
        }
    }
}
