/*
 * Contract for the view model behind the registration window. It keeps the selected view by name,
 * registers and fetches the status for a culture, and exposes an event carrying a
 * RegistrationStatus for closing. The Show methods take an object so they match IMediator's
 * Action<object> callbacks.
 */
using PrinoTia.Model.Registration.Enums;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace PrinoTia.ViewModel.Interfaces
{
    public interface IRegistrationViewModel
    {
        string SelectedView { get; set; }
        event EventHandler<RegistrationStatus> CloseRegistrationWindowHandler;
        Task<RegistrationStatus> Register(CultureInfo cultureInfo);
        void CloseRegistration();
        Task<RegistrationStatus> GetRegistrationStatus(CultureInfo cultureInfo);
        void SetViewBasedOnRegistrationStatus(RegistrationStatus status);
        void ShowSoftError(object obj);
        void ShowFatalError(object obj);
        void ShowSuccessView(object obj);
        void ShowUnlockKeyView(object obj);
        void ShowPleaseWaitView(object obj);
        void ShowOnlineRegistrationView(object obj);
        void ShowWaitingForActivationView(object obj);
    }
}
