/*
 * Holds a user control with brush-typed Color and MouseOverColor dependency properties, both
 * starting as null, whose CLR wrappers only forward to GetValue and SetValue.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BankingBrowser.Resources.GraphicElements
{
    /// <summary>
    /// Interaction logic for Points_Right.xaml
    /// </summary>
    public partial class Points_Right : UserControl
    {
        [Category("Common")]
        [Browsable(true)]
        public System.Windows.Media.Brush Color
        {
            set
            {
                // The setter only calls SetValue because WPF bindings, styles and animations
                // update the property through the registered field, not through this wrapper.
                SetValue(ColorProperty, value);
            }
            get
            {
                return (System.Windows.Media.Brush)GetValue(ColorProperty);
            }
        }
        public static DependencyProperty ColorProperty =
        DependencyProperty.Register("Color", typeof(System.Windows.Media.Brush),
        typeof(Points_Right), new UIPropertyMetadata(null));


        [Category("Common")]
        [Browsable(true)]
        public System.Windows.Media.Brush MouseOverColor
        {
            set
            {
                SetValue(MouseOverColorProperty, value);
            }
            get
            {
                return (System.Windows.Media.Brush)GetValue(MouseOverColorProperty);
            }
        }
        /// <summary>
        /// With a null default in UIPropertyMetadata, the getter returns null until a value is
        /// assigned, and casting that null to Brush yields null rather than failing.
        /// </summary>
        public static DependencyProperty MouseOverColorProperty =
        DependencyProperty.Register("MouseOverColor", typeof(System.Windows.Media.Brush),
        typeof(Points_Right), new UIPropertyMetadata(null));

        public Points_Right()
        {
            InitializeComponent();
        }
    }
}
