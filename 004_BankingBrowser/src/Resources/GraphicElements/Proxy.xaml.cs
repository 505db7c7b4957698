/*
 * Code-behind for a proxy icon control that exposes one brush, FillWith, as a WPF dependency
 * property so markup can bind or style its fill.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BankingBrowser.Resources.GraphicElements {

    /// <summary>
    /// Interaction logic for Proxy.xaml
    /// </summary>
    public partial class Proxy : UserControl {

        public Proxy() {
            InitializeComponent();
        }

        /// <summary>
        /// It is registered under the name FillWith with empty metadata, so the brush is null until
        /// something sets it.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(
                "FillWith",
                typeof(Brush),
                typeof(Proxy),
                new PropertyMetadata()
            );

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
