/*
 * Exposes a single Close request for the registration window.
 */
namespace PrinoTia.ViewModel.Interfaces
{
    public interface IRegistrationWindowViewModel
    {
        void Close();
    }
}
