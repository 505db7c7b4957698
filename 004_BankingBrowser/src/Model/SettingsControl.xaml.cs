/*
 * Code-behind for a settings panel that edits the download-location options of the shared
 * App.Settings object. Each checkbox handler first refreshes which folder controls are enabled,
 * then writes the new value into App.Settings, then calls settingsChanged to persist it and notify
 * the other process. The two buttons change only the stored path and also end in settingsChanged.
 * When App.Settings is null, the constructor skips filling the controls and checkuncheck leaves
 * their enabled state as it is.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WF = System.Windows.Forms;

namespace BankingBrowser.Model {
    /// <summary>
    /// Interaction logic for SettingsControl.xaml
    /// </summary>
    public partial class SettingsControl : UserControl {
        public SettingsControl() {
            InitializeComponent();
            if(App.Settings != null) {
                DataContext = App.Settings;
                usecustomdownload.IsChecked = App.Settings.useCustomizedDownloadLocation;
                alwaysaskforlocation.IsChecked = App.Settings.alwaysAskForDownloadLocation;
                defaultDownloadLocation.Text = App.Settings.defaultDownloadLocation;
            }

            // This runs after the boxes are set, so the folder controls start enabled or disabled
            // to match them.
            checkuncheck();
        }

        /// <summary>
        /// The flag follows the box; checkuncheck only enables or disables the folder controls.
        /// </summary>
        private void usecustomdownload_Checked(object sender, RoutedEventArgs e) {
            // checkuncheck reads the checkboxes, not App.Settings, so calling it before the flag
            // is stored still sees the new state.
            checkuncheck();
            if(App.Settings != null) {
                App.Settings.useCustomizedDownloadLocation = true;
            }
            settingsChanged();
        }

        private void usecustomdownload_Unchecked(object sender, RoutedEventArgs e) {
            checkuncheck();
            if(App.Settings != null) {
                App.Settings.useCustomizedDownloadLocation = false;
            }
            settingsChanged();
        }

        /// <summary>
        /// The custom location stays enabled only when "use custom" is checked and "always ask" is
        /// unchecked; any other combination disables the folder controls. The flag is left alone,
        /// because setting it to false resets the stored path to Downloads.
        /// </summary>
        private void checkuncheck() {
            if(App.Settings != null) {
                // IsChecked.Value needs each box to hold true or false; an indeterminate null
                // state would throw here. With use custom checked and always ask unchecked, all
                // three controls are enabled; with both checked, control falls through and
                // disables them.
                if(usecustomdownload.IsChecked.Value) {
                    if(!alwaysaskforlocation.IsChecked.Value) {
                        defaultDownloadLocation.IsEnabled = true;
                        selectDownloadFolder.IsEnabled = true;
                        setDefaultDownloadLocation.IsEnabled = true;
                        return;
                    }
                }

                defaultDownloadLocation.IsEnabled = false;
                selectDownloadFolder.IsEnabled = false;
                setDefaultDownloadLocation.IsEnabled = false;
            }
        }

        private void selectDownloadFolder_Click(object sender, RoutedEventArgs e) {
            var folderDialog = new WF.FolderBrowserDialog();
            WF.DialogResult result = folderDialog.ShowDialog();

            // Cancelling or closing the dialog leaves the text box and the stored path untouched
            // and saves nothing.
            if(result == WF.DialogResult.OK) {
                defaultDownloadLocation.Text = folderDialog.SelectedPath;

                if(App.Settings != null) {
                    App.Settings.defaultDownloadLocation = folderDialog.SelectedPath;
                }
                settingsChanged();
            }
        }

        private void setDefaultDownloadLocation_Click(object sender, RoutedEventArgs e) {
            string defaultDocs = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);

            if(App.Settings != null) {
                App.Settings.defaultDownloadLocation = defaultDocs + @"\Downloads";
            }

            defaultDownloadLocation.Text = App.Settings.defaultDownloadLocation;
            settingsChanged();
        }

        private void alwaysaskforlocation_Checked(object sender, RoutedEventArgs e) {
            checkuncheck();
            if(App.Settings != null) {
                App.Settings.alwaysAskForDownloadLocation = true;
            }
            settingsChanged();
        }

        private void alwaysaskforlocation_Unchecked(object sender, RoutedEventArgs e) {
            checkuncheck();
            if(App.Settings != null) {
                App.Settings.alwaysAskForDownloadLocation = false;
            }
            settingsChanged();
        }

        /// <summary>
        /// Saves the settings and hands them to BrowserSubProcess.
        /// </summary>
        private void settingsChanged() {
            if(App.Settings != null) {
                // Saving runs first, so the changed values are already persisted by the time the
                // notification is sent.
                App.SaveSettings();
                BankingBrowser.Helper.InterCommunication.GetInstance().SendSettingsChanged();
            }
        }
    }
}
