/*
 * Wraps a WPF TabItem whose header is a CloseableHeader control, and gives each tab a generated
 * id, a menuType, a stayStill flag and an optional url. Closing always goes through CloseCommand,
 * which calls the onClose callback passed to the constructor. Either the header's close button or
 * releasing the middle button on the header body fires it. The other methods cast Header to
 * CloseableHeader and drive its named parts, so Header must stay the control set in the
 * constructor or those casts fail.
 */
using System;
using BankingBrowser.Helper;
using LanleTor.SecureHandling;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace BankingBrowser.View.Controls.CloasableTab {
    public class ClosableTab : System.Windows.Controls.TabItem {

        public enum menuType {
            CefWPFIntegratedTab,
            BankingBrowserMainTab,
            BankingBrowserAddServer,
            downloads,
            favorites,
            none,
            process,
            settings,
            whiteList,
        }

        /// <summary>
        /// Set once in the constructor from the tick count at creation, passed through
        /// Rijndael.Sha512 and then Rijndael.ConvertStringToBaseAndHex.
        /// </summary>
        public string id;
        public menuType type = menuType.none;
        public bool stayStill = true;
        public string url = null;

        /// <summary>
        /// onClose receives this tab through the closure captured here, so the argument passed to
        /// CloseCommand.Execute is not what identifies the tab.
        /// </summary>
        public ClosableTab(Action<ClosableTab> onClose, menuType type, bool stayStill, string url = null) {
            id = Rijndael.ConvertStringToBaseAndHex(Rijndael.Sha512(DateTime.Now.Ticks.ToString()));
            this.stayStill = stayStill;
            this.url = url;
            this.type = type;
            CloseCommand = new RelayCommand(() => onClose(this));
            CloseableHeader tabheader = new CloseableHeader();
            this.Header = tabheader;

            tabheader.tabCloseButton.Click += TabCloseButton_Click;
            tabheader.tabMain.MouseUp += TabMain_MouseUp;

            this.Background = Brushes.Transparent;
            this.Foreground = Brushes.Transparent;
            this.BorderBrush = Brushes.Transparent;

            this.Margin = new Thickness(4, 0, 0, 0);
            this.Padding = new Thickness(0, 0, 4, 0);

        }

        private void TabMain_MouseUp(object sender, MouseButtonEventArgs e) {
            // ChangedButton is the button that was just released, so a middle-click on the header
            // body closes the tab the same way the close button does.
            if (e.ChangedButton == MouseButton.Middle && e.MiddleButton != MouseButtonState.Pressed) {
                CloseCommand.Execute(this);
            }
        }

        private void TabCloseButton_Click(object sender, RoutedEventArgs e) {
            CloseCommand.Execute(this);
        }

        public RelayCommand CloseCommand {
            get;
            set;
        }

        public void setBackgroundColor(Brush brush) {
            ((CloseableHeader)this.Header).tabBack.Background = brush;
        }

        /// <summary>
        /// Runs through Dispatcher.Invoke, so unlike the other setters it can be called from a
        /// non-UI thread; the caller blocks until the UI thread has applied the change.
        /// </summary>
        public void setLoadingAnimationVisibile(bool isVisible) {
            if (isVisible) {
                this.Dispatcher.Invoke(new Action(() => {
                    ((CloseableHeader)this.Header).loadingAnimation.Visibility = Visibility.Visible;
                }));
            } else {
                this.Dispatcher.Invoke(new Action(() => {
                    ((CloseableHeader)this.Header).loadingAnimation.Visibility = Visibility.Collapsed;
                }));
            }
        }

        public void Dispose() {
        }

        private static String DecodeFromUtf8(String utf8) {
            // copy the string as bytes in the system's default encoding.
            byte[] utf8Bytes = System.Text.Encoding.Default.GetBytes(utf8);
            // translate the UTF-8 bytes to Unicode.
            return System.Text.Encoding.UTF8.GetString(utf8Bytes);
        }

        private string _TabText;
        public string TabText {
            get { return _TabText; }
            set {
                // Captions over 22 characters are cut: a 30-character title shows its first 22
                // characters plus "..." (25 in all), while the tooltip keeps the full text. A null
                // value throws on Length.
                if (value.Length > 22) {
                    _TabText = value.Substring(0, 22) + "...";
                } else {
                    _TabText = value;
                }
                
                ((CloseableHeader)this.Header).tabText.Content = _TabText;
                ((CloseableHeader)this.Header).tabText.ToolTip = value;
            }
        }

        /// <summary>
        /// Hidden rather than Collapsed keeps the button's layout space, so the header width does
        /// not change when the button is toggled.
        /// </summary>
        public void setCloseavailable(bool available) {
            if (available) {
                ((CloseableHeader)this.Header).tabCloseButton.Visibility = Visibility.Visible;
            } else {
                ((CloseableHeader)this.Header).tabCloseButton.Visibility = Visibility.Hidden;
            }
        }
    }
}
