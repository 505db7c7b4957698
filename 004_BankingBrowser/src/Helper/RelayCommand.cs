using System;
using System.Windows.Input;

namespace BankingBrowser.Helper {
    /// <summary>
    /// Command over a parameterless action, as ClosableTab uses it for closing.
    /// </summary>
    public class RelayCommand : ICommand {
        private readonly Action _execute;

        public RelayCommand(Action execute) {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public event EventHandler CanExecuteChanged {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _execute();
    }
}
