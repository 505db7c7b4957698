using System.Windows;
using System.Windows.Controls;

namespace PrinoTia.View.Windows.MelvaLio {
    public partial class BrameVelWindow : Window {

        /// <summary>
        /// Constructor
        /// </summary>
        public BrameVelWindow() {
            // Only builds the XAML content. No data context is set here.
            InitializeComponent();
        }
    }
}
