using System.Windows.Input;

namespace PrinoTia.ViewModel.Interfaces.Pages
{
    public interface ISuccessViewModel
    {
        ICommand DoneCommand { get; set; }
    }
}
