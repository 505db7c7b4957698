/*
 * A user control whose fill is set from a color string, plus a brush-typed MouseOverColor
 * dependency property that defaults to null.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BankingBrowser.Resources.GraphicElements
{
    /// <summary>
    /// Interaction logic for Play.xaml
    /// </summary>
    public partial class Play : UserControl
    {
        public string Color
        {
            set
            {
                // Parses a string such as "#FF0000" into opaque red and wraps it in a new brush on
                // the element PFill; an unparsable string throws. With no getter and no dependency
                // property behind it, this property can be set but not read or bound.
                PFill.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString(value));
            }
        }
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
        typeof(Play), new UIPropertyMetadata(null));

        public Play()
        {
            InitializeComponent();
        }

        
    }
}
