/*
 * Reasons an activation can be cancelled, with None as the zero value.
 */
namespace PrinoTia.ViewModel.Enums
{
    public enum ActivationCancelledReason
    {
        None,
        ChangeEmailAddress,
        ResendEmail,
        Error
    }
}
