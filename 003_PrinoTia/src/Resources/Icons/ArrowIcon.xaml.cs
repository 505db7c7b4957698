/*
 * Code-behind for an icon user control; its constructor only loads the XAML markup.
 */
using System.Windows.Controls;

namespace PrinoTia.Resources.Icons
{
    /// <summary>
    /// Interaktionslogik für ArrowIcon.xaml
    /// </summary>
    public partial class ArrowIcon : UserControl
    {
        public ArrowIcon()
        {
            InitializeComponent();
        }
    }
}
