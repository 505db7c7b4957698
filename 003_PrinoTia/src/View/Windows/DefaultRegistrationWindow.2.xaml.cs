using System.Windows;
using System.Windows.Controls;

using LordaNia;

using PrinoTia.ViewModel.Interfaces;

namespace PrinoTia.View.Windows {
    public partial class DefaultRegistrationWindow : Window {
        private IRegistrationWindowViewModel _viewModel;

        /// <summary>
        /// Constructor
        /// </summary>
        public DefaultRegistrationWindow() {
            // The constructor only builds the XAML content. It sets no data context.
            InitializeComponent();
            
        }
    }
}
