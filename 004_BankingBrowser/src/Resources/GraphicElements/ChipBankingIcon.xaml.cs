using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BankingBrowser.Resources.GraphicElements
{
    /// <summary>
    /// Logica di interazione per ChipBankingIcon.xaml
    /// </summary>
    public partial class ChipBankingIcon : UserControl
    {
        /// <summary>
        /// Default null, so the paths keep their XAML fill until Color is set.
        /// </summary>
        public static DependencyProperty ColorProperty
        = DependencyProperty.Register("Color", typeof(System.Windows.Media.Brush), typeof(ChipBankingIcon),
        new UIPropertyMetadata(null));

        public static DependencyProperty MouseOverColorProperty
        = DependencyProperty.Register("MouseOverColor", typeof(System.Windows.Media.Brush), typeof(ChipBankingIcon),
        new UIPropertyMetadata(null));


        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Common")]
        public Brush Color
        {
            get
            {
                return (Brush)GetValue(ColorProperty);
            }
            set
            {
                // Only assignments through this setter repaint the four paths; WPF bindings,
                // styles and animations call SetValue directly and skip these lines.
                this.SetValue(ColorProperty, value);
                // A null brush leaves the paths unfilled.
                PFil1.Fill = value;
                PFill2.Fill = value;
                PFill3.Fill = value;
                PFill4.Fill = value;
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Common")]
        public Brush MouseOverColor
        {
            get
            {
                return (Brush)GetValue(MouseOverColorProperty);
            }
            set
            {
                this.SetValue(MouseOverColorProperty, value);
            }
        }


        public ChipBankingIcon()
        {
            // Creates PFil1 to PFill4; the Color setter needs them.
            InitializeComponent();
        }
    }
}
