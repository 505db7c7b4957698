using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using AlbeLix.Models.Remote.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PrinoTia.Helper;
using PrinoTia.Model.Registration.Remote.Enums;
using PrinoTia.Model.Registration.Remote.Interfaces;
using PrinoTia.Model.Registration.Remote.Models;

namespace PrinoTia.Model.Registration.Remote
{
	/// <summary>
	/// Sends each request over HTTP to host + route: GET, or POST of the values as form fields.
	/// The reply's status code and the JSON text of its "meta" and "data" elements make the
	/// response. A failed connection throws.
	/// </summary>
	public class RemoteRegistrationEndpoint : IRemoteRegistrationEndpoint
	{
		private readonly string _host;
		private readonly string _token;

		public RemoteRegistrationEndpoint(string host, string token)
		{
			Guard.ThrowIfNullOrWhitespace(host, nameof(host));
			this._host = host.TrimEnd('/');
			this._token = token;
		}

		public async Task<RemoteEndpointResponse> Request(RemoteEndpointRequest request, RemoteRequestType remoteRequestType)
		{
			Guard.ThrowIfNull(request, nameof(request));

			using (HttpClient httpClient = new HttpClient())
			{
				httpClient.Timeout = TimeSpan.FromSeconds(15);
				// The endpoint's token authorises the application, the request's token the call.
				if (!string.IsNullOrWhiteSpace(this._token))
					httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", this._token);
				if (!string.IsNullOrWhiteSpace(request.AccessToken))
					httpClient.DefaultRequestHeaders.Add("x-access-token", request.AccessToken);

				var url = this._host + request.Route;
				HttpResponseMessage response = remoteRequestType == RemoteRequestType.Post
					? await httpClient.PostAsync(url, new FormUrlEncodedContent(request.Values ?? new Dictionary<string, string>()))
					: await httpClient.GetAsync(url);

				var body = await response.Content.ReadAsStringAsync();
				JObject json = null;
				try
				{
					json = string.IsNullOrWhiteSpace(body) ? null : JObject.Parse(body);
				}
				catch (JsonException)
				{
					// A body that is no JSON object carries neither meta nor data.
				}

				return new RemoteEndpointResponse((int)response.StatusCode, json?["meta"]?.ToString(Formatting.None), json?["data"]?.ToString(Formatting.None));
			}
		}
	}
}
