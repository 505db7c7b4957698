/*
 * Status flag and error from a response's meta element; Error is preset, so it is non-null when
 * the JSON omits it.
 */
namespace PrinoTia.Model.Registration.Remote.Models
{
	public class ResponseMeta
	{
		public bool Status { get; set; }
		public ResponseError Error { get; set; }

		public ResponseMeta()
		{
			this.Error = new ResponseError();
		}
	}
}
