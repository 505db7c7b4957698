/*
 * Design-time registration view model with fixed behaviour for the designer. SelectedView always
 * reports the online registration view. Register completes at once with Registered.
 * GetRegistrationStatus throws NotSupportedException. Every show, close and set method does
 * nothing. No registration service or mediator is involved, so the designer can render without any
 * real dependencies.
 */
using AlbeLix.Commands;
using PrinoTia.Model.Registration.Enums;
using PrinoTia.ViewModel.Interfaces;
using PrinoTia.ViewModel.Interfaces.Pages;
using PrinoTia.ViewModel.ViewModels.Default.Pages;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace PrinoTia.ViewModel.DesignTime
{
    public class DesignTimeRegistrationViewModel : IRegistrationViewModel
    {
        // ignore that event in design view
        public event EventHandler<RegistrationStatus> CloseRegistrationWindowHandler = delegate { };

        /// <summary>
        /// The setter discards values, so bindings that write SelectedView never change the shown
        /// view.
        /// </summary>
        public string SelectedView {
            get {
                return "OnlineRegistrationView";
            }
            set { }
        }
     

        public void CloseRegistration()
        {
            // ignore in design viw
        }

        /// <summary>
        /// Throws on every call, so designer-bound code must not depend on this method.
        /// </summary>
        public Task<RegistrationStatus> GetRegistrationStatus(CultureInfo cultureInfo)
        {
            throw new NotSupportedException();
        }

        public async Task<RegistrationStatus> Register(CultureInfo cultureInfo)
        {
            // The source is completed before it is awaited, so the await finishes synchronously
            // and callers get an already completed Registered result.
            TaskCompletionSource<RegistrationStatus> taskCompletionSource = new TaskCompletionSource<RegistrationStatus>();

            taskCompletionSource.SetResult(RegistrationStatus.Registered);
          

            return await taskCompletionSource.Task;
        }

        public void SetViewBasedOnRegistrationStatus(RegistrationStatus status)
        {
            //ignore in designview
        }

        public void ShowFatalError(object obj)
        {
            // ignore in designview
        }

        public void ShowOnlineRegistrationView(object obj)
        {
            // ignore in designview
        }

        public void ShowPleaseWaitView(object obj)
        {
            // ignore in designview
        }

        public void ShowSoftError(object obj)
        {
            // ignore in designview
        }

        public void ShowSuccessView(object obj)
        {
            // ignore in designview
        }

        public void ShowUnlockKeyView(object obj)
        {
            // ignore in designview
        }

        public void ShowWaitingForActivation(object obj)
        {
            // ignore in designview
        }

        public void ShowWaitingForActivationView(object obj)
        {
            // ignore in designview
        }
    }
}
