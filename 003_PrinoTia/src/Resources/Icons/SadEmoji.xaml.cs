/*
 * Code-behind for an icon user control; the constructor only loads its XAML markup.
 */
using System.Windows.Controls;

namespace PrinoTia.Resources.Icons
{
    /// <summary>
    /// Interaktionslogik für SadEmoji.xaml
    /// </summary>
    public partial class SadEmoji : UserControl
    {
        public SadEmoji()
        {
            InitializeComponent();
        }
    }
}
