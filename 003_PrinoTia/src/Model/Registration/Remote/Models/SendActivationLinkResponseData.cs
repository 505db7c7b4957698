/*
 * Data element of a 201 reply; both fields pass into the Created response.
 */
namespace PrinoTia.Model.Registration.Remote.Models
{
	public class SendActivationLinkResponseData
	{
		public string UserEmail { get; set; }
		public string Language { get; set; }
	}
}
