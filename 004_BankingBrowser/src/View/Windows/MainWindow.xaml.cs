using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using BankingBrowser.View.Controls;
using BankingBrowser.ViewModel.ViewModels;
using LanleTor.BaseObjects;
using LanleTor.CommunicationHandling;

namespace BankingBrowser.View.Windows {
    /// <summary>
    /// The shell: window buttons and the tabs. BrowserSubProcess's window is laid over the
    /// browser area, so every move, resize, activation and minimise is passed on to it.
    /// </summary>
    public partial class MainWindow : Window {
        public static MainWindow thisInstance;
        public IntPtr windowHandle = IntPtr.Zero;

        public MainWindow() {
            thisInstance = this;
            InitializeComponent();
            DataContext = new MainViewModel();
        }

        private void Window_SourceInitialized(object sender, EventArgs e) {
            windowHandle = new WindowInteropHelper(this).Handle;
        }

        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            if (e.ClickCount == 2)
                MainViewModel.thisInstance.ToggleSizeCommand.Execute(null);
            else
                DragMove();
        }

        /// <summary>
        /// Shows BrowserSubProcess's window only for a web tab of a window that is not
        /// minimised, and then places it. Runs after layout, so the new tab's content is
        /// measured.
        /// </summary>
        public void updateForms() {
            Dispatcher.BeginInvoke(new Action(() => {
                bool visible = WindowState != WindowState.Minimized && MainViewModel.IsWebTab(MainViewModel.thisInstance.SelectedItem);
                MainViewModel.SendToForms(EventHandlingObject.EventType.visibility, new Dictionary<string, object> { { "visibility", visible } });
                if (visible)
                    sendCoordinates();
            }), DispatcherPriority.Loaded);
        }

        /// <summary>
        /// Sends the screen rectangle, in pixels, of the selected tab's content below its menu
        /// bar; nothing while an internal tab is selected, so the browser stays hidden.
        /// </summary>
        private void sendCoordinates() {
            FrameworkElement content = MainViewModel.thisInstance.SelectedItem?.Content as FrameworkElement;
            if (content == null || !MainViewModel.IsWebTab(MainViewModel.thisInstance.SelectedItem) || WindowState == WindowState.Minimized || PresentationSource.FromVisual(content) == null)
                return;
            MenuBarControl menu = MainViewModel.thisInstance.getMenuBar(MainViewModel.thisInstance.SelectedItem);
            Point topLeft = menu.IsVisible ? menu.PointToScreen(new Point(0, menu.ActualHeight)) : content.PointToScreen(new Point(0, 0));
            Point bottomRight = content.PointToScreen(new Point(content.ActualWidth, content.ActualHeight));
            BaseGlobal.windowWPFPosition.Update(topLeft.X, topLeft.Y, bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y);
            MainViewModel.SendToForms(EventHandlingObject.EventType.setcoordinates, new Dictionary<string, object> {
                { "x", (int)topLeft.X }, { "y", (int)topLeft.Y },
                { "w", (int)(bottomRight.X - topLeft.X) }, { "h", (int)(bottomRight.Y - topLeft.Y) } });
        }

        /// <summary>
        /// Video fullscreen: the title bar and the tab's menu bar give way to the page.
        /// </summary>
        public void setFullScreen(bool fullscreen) {
            Dispatcher.Invoke(() => {
                titleRow.Height = new GridLength(fullscreen ? 0 : 32);
                WindowState = fullscreen ? WindowState.Maximized : WindowState.Normal;
                (MainViewModel.thisInstance.SelectedItem?.Content as BrowserTabView)?.setOrUnsetFullscreen(fullscreen);
                updateForms();
            });
        }

        private void Window_LocationChanged(object sender, EventArgs e) {
            Dispatcher.BeginInvoke(new Action(sendCoordinates), DispatcherPriority.Loaded);
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e) {
            MainViewModel.SendToForms(EventHandlingObject.EventType.refreshSizeTime);
            Dispatcher.BeginInvoke(new Action(sendCoordinates), DispatcherPriority.Loaded);
        }

        private void Window_StateChanged(object sender, EventArgs e) {
            updateForms();
        }

        private void Window_Activated(object sender, EventArgs e) {
            if (!MainViewModel.IsWebTab(MainViewModel.thisInstance?.SelectedItem))
                return;
            MainViewModel.SendToForms(EventHandlingObject.EventType.enableTopMost);
            MainViewModel.SendToForms(EventHandlingObject.EventType.bringtofront);
        }

        private void Window_Deactivated(object sender, EventArgs e) {
            MainViewModel.SendToForms(EventHandlingObject.EventType.disableTopMost);
        }
    }
}
