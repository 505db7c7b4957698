namespace PrinoTia.Model.Providers.Interfaces
{
    /// <summary>
    /// This is only a format check. No domain or mailbox is looked up.
    /// </summary>
    public interface IEmailValidationProvider
    {
        /// <summary>
        /// Determines if the email has an at and a dot in the right order.
        /// </summary>
        /// <param name="email">The email to validate</param>
        /// <returns>True if the format of the given email is valid,
        /// otherwise false.</returns>
        bool IsEmailValid(string email);
    }
}
