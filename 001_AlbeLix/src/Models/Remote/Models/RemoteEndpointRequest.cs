using System;
using System.Collections.Generic;
using System.Linq;

namespace AlbeLix.Models.Remote.Models
{
	/// <summary>
	/// Describes one call: a route relative to the endpoint, optional form values and the access
	/// token.
	/// </summary>
	public class RemoteEndpointRequest
	{
		/// <summary>
		/// Route to a specific function on the endpoint.
		/// </summary>
		public string Route { get; private set; }

		/// <summary>
		/// RESTful Access token.
		/// </summary>
		public string AccessToken { get; private set; }

		/// <summary>
		/// Query values to append to the remote request.
		/// </summary>
		public Dictionary<string, string> Values { get; private set; }

		public RemoteEndpointRequest(string route, Dictionary<string, string> values, string accessToken = null)
		{
			this.Route = route;
			this.Values = values;
			this.AccessToken = accessToken;
		}

		/// <summary>
		/// Two requests are equal when route and values match; the access token is not compared.
		/// Value dictionaries match by key and value in any order. Null matches only null, and an
		/// empty dictionary does not match null.
		/// </summary>
		public override bool Equals(object obj)
		{
			RemoteEndpointRequest data = obj as RemoteEndpointRequest;
			if (data == null) return false;

			bool valuesAreEqual = false;

			if (this.Values != null && data.Values != null)
			{
				valuesAreEqual = this.Values.Keys.Count == data.Values.Keys.Count && this.Values.Keys.All(k => data.Values.ContainsKey(k) && string.Equals(this.Values[k], data.Values[k]));
			}
			else
			{
				valuesAreEqual = this.Values == null && data.Values == null;
			}

			bool routeIsEqual = string.Equals(this.Route, data.Route);

			return valuesAreEqual && routeIsEqual;
		}

		public override int GetHashCode()
		{
			// Seed 13, factor 7. Like Equals it leaves out the access token and hashes the values
			// by content in any order. Empty or whitespace routes and null Values add nothing, and
			// overflow wraps because arithmetic is unchecked by default.
			int hashCode = 13;

			if (!string.IsNullOrWhiteSpace(this.Route)) hashCode = hashCode * 7 + this.Route.GetHashCode();
			if (this.Values != null) hashCode = hashCode * 7 + this.Values.Aggregate(0, (h, v) => h ^ (v.Key.GetHashCode() * 31 + (v.Value?.GetHashCode() ?? 0)));

			return hashCode;
		}
	}
}
