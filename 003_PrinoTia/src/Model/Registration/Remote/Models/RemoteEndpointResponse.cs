namespace PrinoTia.Model.Registration.Remote.Models
{
	/// <summary>
	/// Raw reply: the HTTP status code, plus the meta and data elements as JSON strings. Either
	/// element may be null or empty.
	/// </summary>
	public class RemoteEndpointResponse
	{
		/// <summary>
		/// Response code from server.
		/// </summary>
		public int ResponseCode { get; private set; }

		/// <summary>
		/// Meta from server.
		/// </summary>
		public string Meta { get; private set; }

		/// <summary>
		/// Data from server.
		/// </summary>
		public string Data { get; private set; }

		public RemoteEndpointResponse(int responseCode, string meta, string data)
		{
			this.ResponseCode = responseCode;
			this.Meta = meta;
			this.Data = data;
		}
	}
}
