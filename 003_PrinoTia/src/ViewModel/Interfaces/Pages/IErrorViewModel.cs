/*
 * Error page state: one settable message meant for the customer.
 */
namespace PrinoTia.ViewModel.Interfaces.Pages
{
    public interface IErrorViewModel
    {
        string CustomerErrorMessage { get; set; }
    }
}
