/*
 * Code-behind for a busy-indicator user control; it only loads the control's XAML markup through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrinoTia.View.Controls {
    /// <summary>
    /// Interaktionslogik für IsBusyIndicator.xaml
    /// </summary>
    public partial class IsBusyIndicator : UserControl {

        public IsBusyIndicator() {
            InitializeComponent();
        }
    }
}
