/*
 * Code-behind for an icon control that exposes its fill brush as the FillWith dependency property
 * and sets it to black at construction.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BankingBrowser.Resources.GraphicElements {

    /// <summary>
    /// Interaction logic for Proxy_old.xaml
    /// </summary>
    public partial class Proxy_old : UserControl {
        

        /// <summary>
        /// This can reuse the name FillWith from Proxy because the owner type differs, so the two
        /// registrations stay independent.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(
                "FillWith",
                typeof(Brush),
                typeof(Proxy_old),
                new PropertyMetadata()
            );

        public Proxy_old() {
            InitializeComponent();
            // Pointing DataContext at the control itself lets bindings in its own XAML resolve
            // FillWith.
            DataContext = this;
            SetValue(ValueProperty, Brushes.Black);
        }

        public Brush FillWith {
            get {
                return (Brush)GetValue(ValueProperty);
            }

            set {
                SetValue(ValueProperty, value);
            }
        }
    }
}
