/*
 * Container view for the MelvaLio registration flow. It binds to the IRegistrationViewModel in
 * PrinoTiaVMContainer and switches to any new instance the container reports as added.
 */
using System.Windows.Controls;
using PrinoTia.ViewModel.Interfaces;

namespace PrinoTia.View.Views.MelvaLio
{
    /// <summary>
    /// Interaction logic for MelvaLioRegistrationContainerView.xaml
    /// </summary>
    public partial class MelvaLioRegistrationContainerView : UserControl
    {
        public MelvaLioRegistrationContainerView()
        {
            InitializeComponent();
            DataContext = PrinoTiaVMContainer.Get<IRegistrationViewModel>();
            PrinoTiaVMContainer.RegisterForChanges<IRegistrationViewModel>(ViewModelChanged);
        }

        private void ViewModelChanged(ViewModelEventEnum arg1, object arg2)
        {
            // Only Added events carry an instance to bind to.
            if (arg1 != ViewModelEventEnum.Added)
                return;

            DataContext = arg2;
        }
    }
}
