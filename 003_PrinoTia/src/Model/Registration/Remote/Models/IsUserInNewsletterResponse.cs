using AlbeLix.Models;
using PrinoTia.Model.Registration.Remote.Enums;

namespace PrinoTia.Model.Registration.Remote.Models
{
    /// <summary>
    /// Result of IsUserInNewsletter. The status is set once in the constructor and cannot change
    /// afterwards.
    /// </summary>
    public class IsUserInNewsletterResponse
    {
        /// <summary>
        /// Gets the status of the more specific call's result.
        /// </summary>
        public UserInNewsletterStatus UserInNewsletterStatus { get; }

		/// <summary>
		/// Gets a message for a user.
		/// </summary>
		public string CustomerMessage { get; private set; }

		/// <summary>
		/// Gets an error message from the server.
		/// </summary>
		public string Message { get; private set; }

        /// <summary>
        /// Generic constructor for the isUserInNewsletter webservice.
        /// </summary>
        /// <param name="status">Status of more specific call's return value.</param>
        public IsUserInNewsletterResponse(UserInNewsletterStatus status)
        {
            this.UserInNewsletterStatus = status;
        }
    }
}
