/*
 * Error page that takes its IErrorViewModel from PrinoTiaVMContainer and rebinds whenever a new
 * instance of that interface is added.
 */
using System.Windows.Controls;
using PrinoTia.ViewModel.Interfaces.Pages;

namespace PrinoTia.View.Views.Default.Pages
{
    /// <summary>
    /// Interaction logic for ErrorView.xaml
    /// </summary>
    public partial class ErrorView : UserControl
    {
        public ErrorView()
        {
            InitializeComponent();
            // Null if the container is not filled yet. The callback below then supplies the
            // instance.
            DataContext = PrinoTiaVMContainer.Get<IErrorViewModel>();
            PrinoTiaVMContainer.RegisterForChanges<IErrorViewModel>(ViewModelChanged);
        }

        private void ViewModelChanged(ViewModelEventEnum arg1, object arg2)
        {
            if (arg1 != ViewModelEventEnum.Added) return;
            DataContext = arg2;
        }
    }
}
