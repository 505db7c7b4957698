using System.Windows;
using System.Windows.Controls;

namespace BankingBrowser.Resources.ToolTipGraphics
{
    /// <summary>
    /// Interaction logic for I4.xaml
    /// </summary>
    public partial class I4 : UserControl
    {
        /// <summary>
        /// The namespace must stay equal to the x:Class in I4.xaml so InitializeComponent resolves
        /// the markup.
        /// </summary>
        public I4()
        {
            InitializeComponent();
        }
    }
}
