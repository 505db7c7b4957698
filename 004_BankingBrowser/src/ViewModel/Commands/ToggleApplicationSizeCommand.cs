/*
 * Switches the main window between Maximized and Normal; any state other than Maximized, including
 * Minimized, becomes Maximized.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace BankingBrowser.ViewModel.Commands
{
    public class ToggleApplicationSizeCommand : ICommand
    {
        public void Execute(object parameter)
        {
            Application.Current.MainWindow.WindowState = (Application.Current.MainWindow.WindowState == WindowState.Maximized) ? WindowState.Normal : WindowState.Maximized;
            // Raised after each toggle, although CanExecute is always true.
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
        public bool CanExecute(object parameter) => true;

        public event EventHandler CanExecuteChanged;
    }
}
