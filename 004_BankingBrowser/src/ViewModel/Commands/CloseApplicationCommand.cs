/*
 * Command that shuts the application down with exit code 1; it is always executable, so its
 * CanExecuteChanged accessors do nothing.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace BankingBrowser.ViewModel.Commands
{
    public class CloseApplicationCommand : ICommand
    {
        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => Application.Current.Shutdown(1);

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }
    }
}
