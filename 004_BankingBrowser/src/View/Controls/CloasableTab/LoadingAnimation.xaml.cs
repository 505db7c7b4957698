/*
 * Code-behind for the loading animation control; the constructor only loads its markup, with no
 * state or logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace BankingBrowser.View.Controls.CloasableTab {
    /// <summary>
    /// Interaction logic for LoadingAnimation.xaml
    /// </summary>
    public partial class LoadingAnimation : UserControl {
        public LoadingAnimation() {
            InitializeComponent();
        }
    }
}
