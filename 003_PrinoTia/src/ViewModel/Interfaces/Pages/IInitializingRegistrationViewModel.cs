namespace PrinoTia.ViewModel.Interfaces.Pages
{
    public interface IInitializingRegistrationViewModel
    {
    }
}
