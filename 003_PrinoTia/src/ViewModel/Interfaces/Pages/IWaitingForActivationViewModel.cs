/*
 * Change and Resend actions for the waiting-for-activation page, taking command parameters.
 */
using PrinoTia.Model.Interfaces;

namespace PrinoTia.ViewModel.Interfaces.Pages
{
    public interface IWaitingForActivationViewModel
    {
        void Change(object obj);
        void Resend(object obj);
    }
}
