/*
 * Code-behind for the success page. On construction it sets the ISuccessViewModel from
 * PrinoTiaVMContainer as its DataContext and subscribes to container changes. A view model added
 * later therefore replaces the binding source, and every other change event leaves the current
 * DataContext in place.
 */
using System.Windows;
using System.Windows.Controls;

using PrinoTia.ViewModel.Interfaces.Pages;

namespace PrinoTia.View.Views.Default.Pages {
    /// <summary>
    /// Interaktionslogik für SuccessView.xaml
    /// </summary>
    public partial class SuccessView : UserControl {
        #region Constructor


        public SuccessView() {
            InitializeComponent();
            this.DataContext = PrinoTiaVMContainer.Get<ISuccessViewModel>();
            PrinoTiaVMContainer.RegisterForChanges<ISuccessViewModel>(ViewModelChanged);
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
