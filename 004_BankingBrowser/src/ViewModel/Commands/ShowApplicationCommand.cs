/*
 * Brings the main window back into view. The command does nothing in the designer; otherwise it
 * runs on the UI thread through the dispatcher and restores a minimized window to Normal before
 * showing and activating it.
 */
using System;
using System.Windows;
using System.Windows.Input;
using AlbeLix.Helper;

namespace BankingBrowser.ViewModel.Commands
{
    public class ShowApplicationCommand : ICommand
    {
        public void Execute(object parameter)
        {
            if (DebugHelper.IsDesignTime())
                return;

            // Invoke lets callers on other threads use this command; the null-conditionals make it
            // do nothing when there is no Application or dispatcher.
            Application.Current?.Dispatcher?.Invoke(() => {
                if (Application.Current.MainWindow != null)
                {
                    if (Application.Current.MainWindow.WindowState == WindowState.Minimized)
                        Application.Current.MainWindow.WindowState = WindowState.Normal;
                    Application.Current.MainWindow.Show();
                    Application.Current.MainWindow.Activate();
                }
            }    
        );
        }
        public bool CanExecute(object parameter) => true;
        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }
    }
}
