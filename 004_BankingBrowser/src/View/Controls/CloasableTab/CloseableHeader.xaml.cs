/*
 * Code-behind for the tab header; ClosableTab drives its named parts directly, and the constructor
 * only loads the markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace BankingBrowser.View.Controls.CloasableTab {
    /// <summary>
    /// Interaction logic for CloseableHeader.xaml
    /// </summary>
    public partial class CloseableHeader : UserControl {

        public CloseableHeader() {
            InitializeComponent();
        }
    }
}
