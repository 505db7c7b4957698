using System.Windows;
using System.Windows.Controls;

namespace BankingBrowser.Resources.ToolTipGraphics
{
    /// <summary>
    /// Interaction logic for I15.xaml
    /// </summary>
    public partial class I15 : UserControl
    {
        /// <summary>
        /// InitializeComponent builds the canvas from I15.xaml, and the class name must match its
        /// x:Class.
        /// </summary>
        public I15()
        {
            InitializeComponent();
        }
    }
}
