/*
 * Shows a faded hint inside a PasswordBox by drawing a Label through a VisualBrush that is the
 * box's background. The hint sits at 0.4 opacity and drops to 0 when the box gains focus or its
 * password changes. On losing focus it comes back only if no change has happened yet.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BankingBrowser.View.Controls.DescriptionTextBox {
    /// <summary>
    /// Interaction logic for DescriptionPasswordTextBox.xaml
    /// </summary>
    public partial class DescriptionPasswordTextBox : UserControl {

        /// <summary>
        /// Set by the first password change and never reset in this class, so after any edit,
        /// losing focus leaves the hint hidden.
        /// </summary>
        private bool changed;

        private string description = "type here...";

        /// <summary>
        /// Has no Visual until Description is set, so by default nothing is drawn even though
        /// description starts as "type here...".
        /// </summary>
        private VisualBrush descriptionBrush = new VisualBrush();

        public DescriptionPasswordTextBox() {
            InitializeComponent();
            this.PasswordBox.Background = descriptionBrush;
        }

        public int txtFontSize {
            get { return 0; }
            set { PasswordBox.FontSize = value; }
        }

        public int lblFontSize {
            get { return 0; }
            set { descrLabel.FontSize = value; }
        }

        public string Description {
            get { return description; }
            set {
                // Each set builds a new Label as the brush's Visual. Stretch.None keeps the label
                // at its natural size, AlignmentX.Left pins it to the left edge, and opacity
                // returns to 0.4.
                Label label = new Label();
                label.HorizontalAlignment = HorizontalAlignment.Left;
                label.VerticalAlignment = VerticalAlignment.Center;
                descriptionBrush.AlignmentX = AlignmentX.Left;
                label.Content = value;
                descriptionBrush.Visual = label;
                description = value;
                descriptionBrush.Opacity = 0.4;
                descriptionBrush.Stretch = Stretch.None;
            }
        }
        private void TextBox_GotFocus(object sender, RoutedEventArgs e) {
            clearBackground();
        }

        private void clearBackground() {
            descriptionBrush.Opacity = 0;
        }

        private void txt_LostFocus(object sender, RoutedEventArgs e) {
            if (!changed) {
                descriptionBrush.Opacity = 0.4;
            }
        }

        private void txt_PasswordChanged(object sender, RoutedEventArgs e) {
            this.changed = true;
            clearBackground();
        }
    }
}
