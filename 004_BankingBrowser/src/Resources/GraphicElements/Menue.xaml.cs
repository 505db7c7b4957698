/*
 * Declares a user control with two brush-typed dependency properties, Color and MouseOverColor,
 * both null until markup, a style or a binding assigns them. Each CLR property only forwards to
 * GetValue or SetValue.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BankingBrowser.Resources.GraphicElements
{
    /// <summary>
    /// Interaction logic for Menue.xaml
    /// </summary>
    public partial class Menue : UserControl
    {
        [Category("Common")]
        [Browsable(true)]
        public System.Windows.Media.Brush Color
        {
            set
            {
                SetValue(ColorProperty, value);
            }
            get
            {
                return (System.Windows.Media.Brush)GetValue(ColorProperty);
            }
        }
        /// <summary>
        /// The registered name must match the wrapper name "Color". Bindings and styles write the
        /// dependency property directly and bypass the setter, so any logic added to the wrapper
        /// would not run for them.
        /// </summary>
        public static DependencyProperty ColorProperty =
        DependencyProperty.Register("Color", typeof(System.Windows.Media.Brush),
        typeof(Menue), new UIPropertyMetadata(null));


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
        public static DependencyProperty MouseOverColorProperty =
        DependencyProperty.Register("MouseOverColor", typeof(System.Windows.Media.Brush),
        typeof(Menue), new UIPropertyMetadata(null));

        public Menue()
        {
            InitializeComponent();
        }
    }
}
