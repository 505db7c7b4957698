/*
 * Code-behind for the page shown while waiting for activation. It takes its
 * IWaitingForActivationViewModel from PrinoTiaVMContainer as DataContext and subscribes to changes
 * for that interface. A later Added event rebinds the page to the newly supplied view model, and
 * other events are ignored.
 */
using System.Security.AccessControl;
using System.Windows;
using System.Windows.Controls;
using PrinoTia.ViewModel.Interfaces.Pages;

namespace PrinoTia.View.Views.Default.Pages {
    /// <summary>
    /// Interaktionslogik für WaitingForActivationView.xaml
    /// </summary>
    public partial class WaitingForActivationView : UserControl {
        #region Constructor

        public WaitingForActivationView() {
            InitializeComponent();
            this.DataContext = PrinoTiaVMContainer.Get<IWaitingForActivationViewModel>();
            PrinoTiaVMContainer.RegisterForChanges<IWaitingForActivationViewModel>(ViewModelChanged);
        }

        #endregion Constructor

        #region Methods

        private void ViewModelChanged(ViewModelEventEnum arg1, object arg2) {
            switch (arg1) {
                case ViewModelEventEnum.Added:
                    this.DataContext = arg2;
                    break;
                default:
                    break;
            }
        }

        #endregion
    }
}
