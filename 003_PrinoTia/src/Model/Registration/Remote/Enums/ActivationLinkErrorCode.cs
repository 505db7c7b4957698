namespace PrinoTia.Model.Registration.Remote.Enums
{
    /// <summary>
    /// None is 0, so an unset code means no error. If these values travel as numbers, add members
    /// only at the end. Removing InvalidCustomerTag would change the number of Error.
    /// </summary>
    public enum ActivationLinkErrorCode
    {
        /// <summary>
        /// No error
        /// </summary>
        None,

        /// <summary>
        /// If you do not give us an email, we need to know where to send the activation mail
        /// </summary>
        NoEmail,

        /// <summary>
        /// If you do not tell us what language to use, we need to know which template to choose from
        /// </summary>
        NoCultureInfo,

        /// <summary>
        /// We do not know the CultureInfo you provided. Tell us again!
        /// "en-us" and "de-de" are valid !
        /// </summary>
        InvalidCultureInfo,

        /// <summary>
        /// We do not accept your email address. Did you enter a typo?
        /// </summary>
        InvalidEmailAddress,

        /// <summary>
        /// We still do integrity checks on the email addresses. This way, we can be sure that
        /// we will not flood customers with anything. This email is wrong, but you can update
        /// your request with another email.
        /// </summary>
        EmailOnBlacklist,

        /// <summary>
        /// This error is not used anymore. The customerTag is not used anymore.
        /// </summary>
        InvalidCustomerTag,

        /// <summary>
        /// Something terrible went wrong. There is nothing you can do. We can do something. We try.
        /// </summary>
        Error,
    }
}
