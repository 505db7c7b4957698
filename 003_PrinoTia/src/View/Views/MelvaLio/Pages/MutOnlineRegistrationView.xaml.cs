/*
 * MelvaLio variant of the online registration form, sharing the same IOnlineRegistrationViewModel
 * binding and rebinding on Added events as the default view.
 */
using System.Windows.Controls;
using PrinoTia.ViewModel.Interfaces.Pages;

namespace PrinoTia.View.Views.MelvaLio.Pages
{
    public partial class MutOnlineRegistrationView : UserControl
    {
        public MutOnlineRegistrationView()
        {
            InitializeComponent();
            // Null until Compose has filled the container. The callback registered next covers a
            // later Add.
            DataContext = PrinoTiaVMContainer.Get<IOnlineRegistrationViewModel>();
            PrinoTiaVMContainer.RegisterForChanges<IOnlineRegistrationViewModel>(ViewModelChanged);
        }

        private void ViewModelChanged(ViewModelEventEnum arg1, object arg2)
        {
            if (arg1 != ViewModelEventEnum.Added)
                return;

            DataContext = arg2;
        }
    }
}
