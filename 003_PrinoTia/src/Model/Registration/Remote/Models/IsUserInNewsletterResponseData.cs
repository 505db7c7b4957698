namespace PrinoTia.Model.Registration.Remote.Models
{
    /// <summary>
    /// Shape of the data element of a 200 reply. A missing Enabled reads as false.
    /// </summary>
    public class IsUserInNewsletterResponseData
    {
        /// <summary>
        /// Gets or sets a value indicating whether the specified user is in the newsletter.
        /// </summary>
        public bool Enabled { get; set; }
    }
}
