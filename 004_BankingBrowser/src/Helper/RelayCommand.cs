using System;

namespace BankingBrowser.Helper {
    /// <summary>
    /// AlbeLix's command over a parameterless action, as ClosableTab uses it for closing.
    /// </summary>
    public class RelayCommand : AlbeLix.Commands.RelayCommand {
        public RelayCommand(Action execute) : base(execute == null ? null : new Action<object>(parameter => execute())) {
        }
    }
}
