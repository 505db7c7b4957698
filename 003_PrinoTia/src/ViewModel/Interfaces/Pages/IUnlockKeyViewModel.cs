/*
 * Unlock page contract: the entered code, the terms flag and command enablement, plus the unlock,
 * switch and open-link actions.
 */
namespace PrinoTia.ViewModel.Interfaces.Pages
{
    public interface IUnlockKeyViewModel
    {
        void UnlockProgram(object obj);
        void ShowOnlineRegistrationView(object obj);
        void OpenUrl(object obj);

        bool IsUnlockCodeCommandEnabled { get; set; }
        string UnlockCode { get; set; }
        bool TermsAccepted { get; set; }
    }
}
