/*
 * Holds the error that a server reports inside a response's meta element.
 */
namespace PrinoTia.Model.Registration.Remote.Models
{
	public class ResponseError
	{
		public int Code { get; set; }
		public string Message { get; set; }
		public string CustomerMessage { get; set; }
	}
}
