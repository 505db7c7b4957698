/*
 * Code-behind for the unlock-key page. It binds to the IUnlockKeyViewModel that
 * PrinoTiaVMContainer returns at construction and subscribes to changes for that interface.
 */
using System.Security.AccessControl;
using System.Windows;
using System.Windows.Controls;
using PrinoTia.ViewModel.Interfaces.Pages;

namespace PrinoTia.View.Views.Default.Pages {
    /// <summary>
    /// Interaktionslogik für UnlockKeyView.xaml
    /// </summary>
    public partial class UnlockKeyView : UserControl {
        #region Constructor

        public UnlockKeyView() {
            InitializeComponent();
            this.DataContext = PrinoTiaVMContainer.Get<IUnlockKeyViewModel>();
            PrinoTiaVMContainer.RegisterForChanges<IUnlockKeyViewModel>(ViewModelChanged);
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Only an Added event swaps in the new view model passed as arg2; any other event keeps
        /// the existing binding.
        /// </summary>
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
