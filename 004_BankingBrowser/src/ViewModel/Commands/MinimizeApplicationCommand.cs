using System;
using System.Windows;
using System.Windows.Input;
using AlbeLix.Helper;

namespace BankingBrowser.ViewModel.Commands
{
    public class MinimizeApplicationCommand : ICommand
    {
        public void Execute(object parameter)
        {
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
            // Tells bound controls to re-query CanExecute, which is false while the main window is
            // minimized; WPF re-queries on its own once the window is restored and takes focus.
            CommandManager.InvalidateRequerySuggested();
        }
        public bool CanExecute(object parameter) => Application.Current.MainWindow.WindowState != WindowState.Minimized;
        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }
    }
}
