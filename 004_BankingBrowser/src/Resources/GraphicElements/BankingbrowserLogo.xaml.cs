/*
 * Provides a WPF user control for the logo whose Color dependency property is copied onto the Fill
 * of the three named paths Pfill1, Pfill2 and Pfill3 each time it changes. MouseOverColor only
 * stores a brush here.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace BankingBrowser.Resources.GraphicElements
{
    /// <summary>
    /// Interaction logic for BankingbrowserLogo.xaml
    /// </summary>
    public partial class BankingbrowserLogo : UserControl
    {
        public BankingbrowserLogo()
        {
            // InitializeComponent creates Pfill1 to Pfill3, and OnColorChanged dereferences them,
            // so it has to run before Color is first set.
            InitializeComponent();
        }

        #region Color

        [Browsable(true), Category("Common")]
        public Brush Color
        {
            get { return (Brush)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        /// <summary>
        /// The default is null and the change callback is not raised for a default, so the paths
        /// keep their markup fills until Color is assigned.
        /// </summary>
        public static DependencyProperty ColorProperty = DependencyProperty.Register("Color", typeof(Brush), typeof(BankingbrowserLogo), new UIPropertyMetadata(null, OnColorChanged));

        // Runs for every change of ColorProperty, so XAML attributes, styles and bindings, which
        // call SetValue directly, also repaint the three paths.
        private static void OnColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BankingbrowserLogo logo = (BankingbrowserLogo)d;
            logo.Pfill1.Fill = (Brush)e.NewValue;
            logo.Pfill2.Fill = (Brush)e.NewValue;
            logo.Pfill3.Fill = (Brush)e.NewValue;
        }
        #endregion

        #region Mouse Over Color

        [Browsable(true), Category("Common")]
        public Brush MouseOverColor
        {
            get { return (Brush)GetValue(MouseOverColorProperty); }
            set { SetValue(MouseOverColorProperty, value); }
        }

        /// <summary>
        /// No change callback is registered, so setting this value does not repaint the paths.
        /// </summary>
        public static DependencyProperty MouseOverColorProperty = DependencyProperty.Register("MouseOverColor", typeof(Brush), typeof(BankingbrowserLogo), new UIPropertyMetadata(null));
        #endregion
    }
}
