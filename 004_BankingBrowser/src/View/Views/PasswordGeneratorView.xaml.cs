using System.Windows;
using BankingBrowser.ViewModel.ViewModels;

namespace BankingBrowser.View.Views {
    public partial class PasswordGeneratorView : Window {
        public PasswordGeneratorView() {
            InitializeComponent();
            DataContext = new PasswordGeneratorViewModel();
        }
    }
}
