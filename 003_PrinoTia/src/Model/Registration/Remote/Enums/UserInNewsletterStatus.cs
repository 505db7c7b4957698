/*
 * Outcomes of a newsletter membership lookup, from request errors to account states such as
 * banned.
 */
namespace PrinoTia.Model.Registration.Remote.Enums
{
    public enum UserInNewsletterStatus
    {
        InvalidInformation,
        InvalidAccessToken,
        EmailBlacklisted,
        NotInNewsletter,
        TooManyRequests,
        ServerError,
        Ok,
        Deleted,
        Banned,
        TemprorarilyBanned
    }
}
