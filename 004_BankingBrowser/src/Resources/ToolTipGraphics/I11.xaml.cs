/*
 * Code-behind for a XAML user control whose constructor only loads its markup through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;

namespace BankingBrowser.Resources.ToolTipGraphics
{
    /// <summary>
    /// Interaction logic for I11.xaml
    /// </summary>
    public partial class I11 : UserControl
    {
        public I11()
        {
            InitializeComponent();
        }
    }
}
