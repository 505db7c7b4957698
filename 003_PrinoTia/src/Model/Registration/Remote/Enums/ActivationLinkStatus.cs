/*
 * Outcomes of an activation link request; Created is the success case.
 */
namespace PrinoTia.Model.Registration.Remote.Enums
{
    public enum ActivationLinkStatus
    {
        InvalidInformation,
        InvalidAccessToken,
        TooManyRequests,
        ServerError,
        Created
    }
}
