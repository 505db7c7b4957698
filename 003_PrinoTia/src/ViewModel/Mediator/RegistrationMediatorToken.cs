/*
 * Token strings for the registration mediator, grouped into view switches, polling and
 * registration actions, and navigation and closing. Each value equals its constant's name. Senders
 * and listeners must pass the same string to IMediator's Register and NotifyColleagues for a
 * message to reach its callback, so using these constants keeps the two sides matched.
 */
namespace PrinoTia.ViewModel.Mediator
{
    public static class RegistrationMediatorToken
    {
        public const string ShowPleaseWaitView = "ShowPleaseWaitView";
        public const string ShowWaitingForActivation = "ShowWaitingForActivation";
        public const string ShowSuccessView = "ShowSuccessView";

        public const string RequestRegistration = "RequestRegistration";
        public const string StartPollingForActivation = "StartPollingForActivation";
        public const string StopPollingForActivation = "StopPollingForActivation";
        public const string RefreshUserInstance = "RefreshUserInstance";

        public const string ShowOnlineRegistrationView = "ShowOnlineRegistrationView";
        public const string ShowUnlockKeyView = "ShowUnlockKeyView";
        public const string CloseOnlineRegistrationWindow = "CloseOnlineRegistrationWindow";
        public const string ShowFatalErrorView = "ShowFatalErrorView";
        public const string ShowSoftErrorView = "ShowSoftErrorView";
        public const string CloseRegistration = "CloseRegistration";
    }
}
