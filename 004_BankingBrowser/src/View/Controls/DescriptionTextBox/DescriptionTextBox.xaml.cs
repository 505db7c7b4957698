/*
 * Shows a faded hint inside a TextBox by drawing a Label through a VisualBrush that is the box's
 * background. The hint sits at 0.4 opacity and drops to 0 on focus or on any change. Losing focus
 * brings it back only while no change has been seen.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BankingBrowser.View.Controls.DescriptionTextBox {
    /// <summary>
    /// Interaction logic for DescriptionTextBox.xaml
    /// </summary>
    public partial class DescriptionTextBox : UserControl {

        /// <summary>
        /// Turned on by the change handler and never reset in this class, so once anything is
        /// typed, the hint stays hidden after focus leaves.
        /// </summary>
        private bool changed;

        private string description = "type here...";

        /// <summary>
        /// Has no Visual until Description is set, so nothing is drawn until then, even though
        /// description starts as "type here...".
        /// </summary>
        private VisualBrush descriptionBrush = new VisualBrush();

        public DescriptionTextBox() {
            InitializeComponent();
            this.TextBox.Background = descriptionBrush;
        }

        public int txtFontSize {
            get { return 0; }
            set { TextBox.FontSize = value; }
        }

        public int lblFontSize {
            get { return 0; }
            set { descrLabel.FontSize = value; }
        }

        public string Description {
            get { return description; }
            set {
                // A new Label becomes the brush's Visual on each set. Stretch.None keeps its
                // natural size, AlignmentX.Left pins it to the left edge, and opacity goes back to
                // 0.4.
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
            if (!changed)
            {
                descriptionBrush.Opacity = 0.4;
            }
        }

        private void txt_PasswordChanged(object sender, RoutedEventArgs e) {
            this.changed = true;
            clearBackground();
        }
    }
}
