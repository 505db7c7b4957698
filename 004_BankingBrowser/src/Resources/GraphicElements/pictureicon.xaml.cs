/*
 * Code-behind for a user control with no members beyond its constructor, which loads the
 * XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace BankingBrowser.Resources.GraphicElements
{
    /// <summary>
    /// Interaction logic for pictureIcon.xaml
    /// </summary>
    public partial class pictureIcon : UserControl
    {
        public pictureIcon()
        {
            InitializeComponent();
        }
    }
}
