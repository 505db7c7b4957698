/*
 * A WPF user control whose Color dependency property paints four named paths from its XAML. The
 * change callback copies each new brush onto all four, whether the value comes through the CLR
 * wrapper or a binding or style. MouseOverColor is registered and stored, but nothing in this
 * class reads it.
 */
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
        /// The default value is null, and the callback runs only on a change, so the four paths
        /// keep the fills from their XAML until Color is first set.
        /// </summary>
        public static DependencyProperty ColorProperty
        = DependencyProperty.Register("Color", typeof(System.Windows.Media.Brush), typeof(ChipBankingIcon),
        new UIPropertyMetadata(null, OnColorChanged));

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
                // SetValue raises OnColorChanged only when the new brush differs from the current
                // value.
                this.SetValue(ColorProperty, value);
            }
        }

        /// <summary>
        /// Runs for every change of ColorProperty, so bindings, styles and animations, which call
        /// SetValue directly, also repaint the four paths. A null brush leaves them unfilled.
        /// </summary>
        private static void OnColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ChipBankingIcon icon = (ChipBankingIcon)d;
            icon.PFil1.Fill = (Brush)e.NewValue;
            icon.PFill2.Fill = (Brush)e.NewValue;
            icon.PFill3.Fill = (Brush)e.NewValue;
            icon.PFill4.Fill = (Brush)e.NewValue;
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
            // This call creates the PFil1 to PFill4 fields that OnColorChanged dereferences, so
            // Color must not change before it runs.
            InitializeComponent();
        }
    }
}
