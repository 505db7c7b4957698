using PrinoTia.Model.Registration.Remote.Enums;

namespace PrinoTia.Model.Registration.Remote.Models
{
	/// <summary>
	/// Result of SendActivationLink. UserEmail and Language are filled only from a parsed 201;
	/// other outcomes pass empty strings. Message holds the server's error text or a diagnostic
	/// text set on the client. CustomerMessage comes only from the server's error element. Every
	/// value is fixed at construction.
	/// </summary>
	public class SendActivationLinkResponse
	{
		/// <summary>
		/// Gets the status of the more specific call's result.
		/// </summary>
		public ActivationLinkStatus ActivationLinkStatus { get; private set; }

		/// <summary>
		/// Gets the status of the more specific call's result.
		/// </summary>
		public ActivationLinkErrorCode ActivationLinkErrorCode { get; private set; }

		/// <summary>
		/// Gets a message for a user.
		/// </summary>
		public string CustomerMessage { get; private set; }

		/// <summary>
		/// Gets an error message from the server.
		/// </summary>
		public string Message { get; private set; }
		
		/// <summary>
		/// Gets the email of the registered user
		/// </summary>
		public string UserEmail { get; }
 
		/// <summary>
		/// Gets the language of the registered user
		/// </summary>
		public string Language { get; }

		/// <summary>
		/// Generic constructor for the sendActivationLink webservice.
		/// </summary>
		/// <param name="activationLinkStatus">Status of more specific call's return value.</param>
		/// <param name="activationLinkErrorCode">Error Code of ActivationLink</param>
		/// <param name="message">Error message from server.</param>
		/// <param name="customerMessage">Message to the user.</param>
		/// <param name="userEmail">Email of the registered user</param>
		/// <param name="language">Language of the registered user</param>
		public SendActivationLinkResponse(ActivationLinkStatus activationLinkStatus, ActivationLinkErrorCode activationLinkErrorCode, string message, string customerMessage, string userEmail, string language)
		{
			this.ActivationLinkStatus = activationLinkStatus;
			this.ActivationLinkErrorCode = activationLinkErrorCode;
			this.Message = message;
			this.CustomerMessage = customerMessage;
			this.UserEmail = userEmail;
			this.Language = language;
		}
	}
}
