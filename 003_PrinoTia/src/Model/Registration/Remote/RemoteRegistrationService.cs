using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AlbeLix.Models;
using PrinoTia.Helper;
using PrinoTia.Model.Models;
using PrinoTia.Model.Registration.Remote.Enums;
using PrinoTia.Model.Registration.Remote.Interfaces;
using PrinoTia.Model.Registration.Remote.Models;
using AlbeLix.Models.Remote.Models;
using Newtonsoft.Json;

namespace PrinoTia.Model.Registration.Remote
{
	/// <summary>
	/// Turns each call into a REST request on the registration endpoint and maps the HTTP status
	/// code plus the JSON meta and data elements into status objects. Every request carries the
	/// same access token.
	/// </summary>
	public class RemoteRegistrationService : IRemoteRegistrationService
	{
		private IRemoteRegistrationEndpoint _remoteRegistrationEndpoint;
		/// <summary>
		/// {0} takes the e-mail after ApplyEncoding; all characters other than '+' go into the path
		/// as given.
		/// </summary>
		private readonly string _routeUserInNewsletter = "/newslettersubscribers/{0}/enabled";
		private readonly string _routeSendActivationLink = "/registrations";
		private readonly string _accessToken = "PLACEHOLDER_ACCESS_TOKEN";

		/// <summary>
		/// Service for communication to the remote registration services.
		/// </summary>
		/// <param name="remoteRegistrationEndpoint">Handles RESTful requests to the remote registration services.</param>
		public RemoteRegistrationService(IRemoteRegistrationEndpoint remoteRegistrationEndpoint)
		{
			this._remoteRegistrationEndpoint = remoteRegistrationEndpoint;
		}

		#region IsUserInNewsletter

		/// <summary>
		/// Checks, if a given email-address is subscribed in the registration list.
		/// </summary>
		/// <param name="eMail">EMail to check.</param>
		/// <param name="appInformation">Program information.</param>
		/// <param name="cultureInfo">Culture info.</param>
		/// <param name="cancellationToken">Cancellation token.</param>
		/// <returns>
		/// <see cref="IsUserInNewsletterResponse"/>
		/// </returns>
		public async Task<IsUserInNewsletterResponse> IsUserInNewsletter(string eMail, AppInformation appInformation, CultureInfo cultureInfo, CancellationToken cancellationToken)
		{
			// Null, empty and whitespace addresses are rejected before the address is placed into
			// the route.
			Guard.ThrowIfNullOrWhitespace(eMail, nameof(eMail));
			// No form values are sent; the address travels only in the route.
			RemoteEndpointRequest remoteEndpointRequest = new RemoteEndpointRequest(string.Format(this._routeUserInNewsletter, this.ApplyEncoding(eMail)), null, this._accessToken);
			RemoteEndpointResponse endpointResponse = await this._remoteRegistrationEndpoint.Request(remoteEndpointRequest, RemoteRequestType.Get);
			return this.ParseIsUserInNewsletterResponse(endpointResponse);
		}

		/// <summary>
		/// Applies escape characters
		/// </summary>
		/// <param name="eMail">EMail to escape</param>
		/// <returns>Escaped eMail.</returns>
		private string ApplyEncoding(string eMail)
		{
			if (string.IsNullOrWhiteSpace(eMail)) return eMail;

			// Only '+' is escaped, since form-style decoding reads a bare '+' as a space. Example:
			// "a+b@c" becomes "a%2Bb@c".
			eMail = eMail.Replace("+", "%2B");

			return eMail;
		}

		/// <summary>
		/// Parses a response received from the provided endpoint.
		/// </summary>
		/// <param name="response">Response as delivered by the thrown in endpoint.</param>
		/// <returns>A <see cref="IsUserInNewsletterResponse"/>-Object.</returns>
		private IsUserInNewsletterResponse ParseIsUserInNewsletterResponse(RemoteEndpointResponse response)
		{
			IsUserInNewsletterResponse isUserInNewsletterResponse = null;

			// Only the data element is read for this call; the meta element is ignored.
			switch (response.ResponseCode)
			{
				case 200:
					IsUserInNewsletterResponseData responseModel = JsonConvert.DeserializeObject<IsUserInNewsletterResponseData>(response.Data);
					// A 200 whose body parses to null, or has Enabled false, counts as not
					// subscribed rather than as an error.
					if (responseModel != null && responseModel.Enabled)
						isUserInNewsletterResponse = new IsUserInNewsletterResponse(UserInNewsletterStatus.Ok);
					else
						isUserInNewsletterResponse = new IsUserInNewsletterResponse(UserInNewsletterStatus.NotInNewsletter);
					break;
				// An unknown address is reported the same way as an unsubscribed one.
				case 404:
					// Not found
					isUserInNewsletterResponse = new IsUserInNewsletterResponse(UserInNewsletterStatus.NotInNewsletter);
					break;
				case 403:
					// Invalid application
					isUserInNewsletterResponse = new IsUserInNewsletterResponse(UserInNewsletterStatus.InvalidAccessToken);
					break;
				case 429:
					// Too many requests
					isUserInNewsletterResponse = new IsUserInNewsletterResponse(UserInNewsletterStatus.TooManyRequests);
					break;
				// Every other code, including 500 and other 5xx codes, becomes ServerError.
				default:
					// Unknown error while communicating with the server
					isUserInNewsletterResponse = new IsUserInNewsletterResponse(UserInNewsletterStatus.ServerError);
					break;
			}

			return isUserInNewsletterResponse;
		}

		#endregion

		#region SendActivationLink

		/// <summary>
		/// Sends an email to the use to activate the app on its device.
		/// </summary>
		/// <param name="user">User to be registered.</param>
		/// <param name="appInformation">Program information.</param>
		/// <param name="cultureInfo">Culture info.</param>
		/// <param name="cancellationToken">Cancellation token.</param>
		/// <returns>
		/// <see cref="SendActivationLinkResponse"/>
		/// </returns>
		public async Task<SendActivationLinkResponse> SendActivationLink(User user, AppInformation appInformation, CultureInfo cultureInfo, CancellationToken cancellationToken)
		{
			// BuildParameters dereferences all three, so they are checked before any request is
			// built.
			Guard.ThrowIfNull(user, nameof(user));
			Guard.ThrowIfNull(appInformation, nameof(appInformation));
			Guard.ThrowIfNull(cultureInfo, nameof(cultureInfo));

			Dictionary<string, string> parameters = this.BuildParameters(user, appInformation, cultureInfo);
			RemoteEndpointRequest remoteEndpointRequest = new RemoteEndpointRequest(this._routeSendActivationLink, parameters, this._accessToken);
			var endpointResponse = await this._remoteRegistrationEndpoint.Request(remoteEndpointRequest, RemoteRequestType.Post);

			return this.ParseSendActivationLinkResponse(endpointResponse);
		}

		/// <summary>
		/// Bulids the parameters for the sendActivationLink request.
		/// </summary>
		/// <param name="user">User to be activated.</param>
		/// <param name="appInformation">Program information.</param>
		/// <param name="cultureInfo">Culture information.</param>
		/// <returns>Dictionary of all parameters</returns>
		private Dictionary<string, string> BuildParameters(User user, AppInformation appInformation, CultureInfo cultureInfo)
		{
			// Keys are the server's form field names. cultureInfo.ToString() gives the culture
			// name, e.g. "de-DE", and an empty string for the invariant culture. User fields may
			// be null and are passed on as they are.
			Dictionary<string, string> parameters = new Dictionary<string, string>
			{
				{ "language", cultureInfo.ToString() },
				{ "user_email", user.Email },
				{ "application_id", appInformation.AppId.ToString() },
				{ "application_name", appInformation.AppName.ToString() },
				{ "user_firstname", user.FirstName },
				{ "user_lastname", user.LastName },
				{ "promo_tag", appInformation.PromoTag },
				{ "guid", user.IxnoTec }
			};

			return parameters;
		}

		/// <summary>
		/// Parses a response received from the provided endpoint.
		/// </summary>
		/// <param name="response">Response as delivered by the thrown in endpoint.</param>
		/// <returns>A <see cref="SendActivationLinkResponse"/>-Object.</returns>
		private SendActivationLinkResponse ParseSendActivationLinkResponse(RemoteEndpointResponse response)
		{
			SendActivationLinkResponse sendActivationLinkResponse = null;

			// The 201, 400, 403 and 429 branches read the meta element, and an empty meta ends as
			// ServerError with ErrorCode None. Only 201 also reads the data element.
			if (response.ResponseCode == 201)
			{
				// Everything went fine until here.
				sendActivationLinkResponse = this.ParseCreatedRequestMeta(response);
			}
			else if (response.ResponseCode == 400)
			{
				sendActivationLinkResponse = this.ParseBadRequestMeta(response);
			}
			else if (response.ResponseCode == 403)
			{
				sendActivationLinkResponse = this.ParseUnauthorizedMeta(response);
			}
			else if (response.ResponseCode == 429)
			{
				// Too many requests
				sendActivationLinkResponse = this.ParseTooManyRequestsMeta(response);
			}
			else if (response.ResponseCode == 500)
			{
				// Something went wrong on the server
				sendActivationLinkResponse = new SendActivationLinkResponse(ActivationLinkStatus.ServerError, ActivationLinkErrorCode.Error, response.Meta, string.Empty, string.Empty, string.Empty);
			}
			else
			{
				// Any other code (404, 502, 503, ...) is a failed request: nothing was created.
				sendActivationLinkResponse = new SendActivationLinkResponse(ActivationLinkStatus.ServerError, ActivationLinkErrorCode.Error, response.Meta, string.Empty, string.Empty, string.Empty);
			}

			return sendActivationLinkResponse;
		}

		/// <summary>
		/// Parses the meta-element of the response and returns a sendActivationLink-response.
		/// </summary>
		/// <param name="endpointResponse">Response from remote endpoint.</param>
		/// <returns>Parsed response.</returns>
		private SendActivationLinkResponse ParseCreatedRequestMeta(RemoteEndpointResponse endpointResponse)
		{
			// Starts as Error. ParseBaseMeta overwrites it with the server's code once the meta
			// holds an error element.
			var errorCode = ActivationLinkErrorCode.Error;

			if (string.IsNullOrWhiteSpace(endpointResponse.Meta))
			{
				return new SendActivationLinkResponse(ActivationLinkStatus.ServerError, ActivationLinkErrorCode.None, "Meta-Element was null or empty.", string.Empty, string.Empty, string.Empty);
			}

			// Creation successful.
			ResponseMeta responseMeta = JsonConvert.DeserializeObject<ResponseMeta>(endpointResponse.Meta);

			// ParseBaseMeta treats Status true as unexpected and returns ServerError. For a 201
			// that result is replaced below by parsing the data element. A null result means the
			// meta holds a well-formed error with a known code, which, as for a 400, names what the
			// server refused.
			var response = this.ParseBaseMeta(responseMeta, ref errorCode);
			if (response == null)
			{
				response = new SendActivationLinkResponse(ActivationLinkStatus.InvalidInformation, errorCode, responseMeta.Error.Message, responseMeta.Error.CustomerMessage, string.Empty, string.Empty);
			}
			else if (responseMeta.Status)
			{
				// Reached only when the server reports success, so the data element decides the
				// final status.
				response = this.ParseCreatedRequestData(responseMeta, endpointResponse.Data);
			}

			return response;
		}

		/// <summary>
		/// Parses the data-element of the response and returns a sendActivationLink-response.
		/// This function might return a server error.
		/// </summary>
		/// <param name="responseMeta">Response meta.</param>
		/// <param name="data">Data element within the response body.</param>
		private SendActivationLinkResponse ParseCreatedRequestData(ResponseMeta responseMeta, string data)
		{
			// Creation successful.
			if (string.IsNullOrWhiteSpace(data))
			{
				// A 201 without data is reported as ServerError, because nothing confirms the
				// created registration.
				return new SendActivationLinkResponse(ActivationLinkStatus.ServerError, ActivationLinkErrorCode.Error, "Received 201, but misses data.", string.Empty, string.Empty, string.Empty);
			}

			// Parse data
			SendActivationLinkResponseData responseData = JsonConvert.DeserializeObject<SendActivationLinkResponseData>(data);
			// Json.NET returns null for input such as the JSON literal null.
			if (responseData == null)
			{
				return new SendActivationLinkResponse(ActivationLinkStatus.ServerError, ActivationLinkErrorCode.Error, "Received 201, but data could not be parsed.", string.Empty, string.Empty, string.Empty);
			}

			// Everything is fine
			return new SendActivationLinkResponse(ActivationLinkStatus.Created, ActivationLinkErrorCode.None, string.Empty, string.Empty, responseData?.UserEmail, responseData?.Language);
		}

		/// <summary>
		/// Parses the meta-element of the response and returns a sendActivationLink-response.
		/// </summary>
		/// <param name="endpointResponse">Response from remote endpoint.</param>
		/// <returns>Parsed response.</returns>
		private SendActivationLinkResponse ParseUnauthorizedMeta(RemoteEndpointResponse endpointResponse)
		{
			var errorCode = ActivationLinkErrorCode.Error;

			if (string.IsNullOrWhiteSpace(endpointResponse.Meta))
			{
				return new SendActivationLinkResponse(ActivationLinkStatus.ServerError, ActivationLinkErrorCode.None, "Meta-Element was null or empty.", string.Empty, string.Empty, string.Empty);
			}

			ResponseMeta responseMeta = JsonConvert.DeserializeObject<ResponseMeta>(endpointResponse.Meta);

			// Null means a known error code, which a 403 maps to InvalidAccessToken together with
			// the server's messages.
			var response = this.ParseBaseMeta(responseMeta, ref errorCode);
			if (response == null)
			{
				response = new SendActivationLinkResponse(ActivationLinkStatus.InvalidAccessToken, errorCode, responseMeta.Error.Message, responseMeta.Error.CustomerMessage, string.Empty, string.Empty);
			}

			return response;
		}

		/// <summary>
		/// Parses the meta-element of the response and returns a sendActivationLink-response.
		/// </summary>
		/// <param name="endpointResponse">Response from remote endpoint.</param>
		/// <returns>Parsed response.</returns>
		private SendActivationLinkResponse ParseTooManyRequestsMeta(RemoteEndpointResponse endpointResponse)
		{
			var errorCode = ActivationLinkErrorCode.Error;

			if (string.IsNullOrWhiteSpace(endpointResponse.Meta))
			{
				return new SendActivationLinkResponse(ActivationLinkStatus.ServerError, ActivationLinkErrorCode.None, "Meta-Element was null or empty.", string.Empty, string.Empty, string.Empty);
			}

			ResponseMeta responseMeta = JsonConvert.DeserializeObject<ResponseMeta>(endpointResponse.Meta);

			// A known error code under 429 still yields ErrorCode None; only the status and the
			// server's messages are passed on.
			var response = this.ParseBaseMeta(responseMeta, ref errorCode);
			if (response == null)
			{
				response = new SendActivationLinkResponse(ActivationLinkStatus.TooManyRequests, ActivationLinkErrorCode.None, responseMeta.Error.Message, responseMeta.Error.CustomerMessage, string.Empty, string.Empty);
			}

			return response;
		}

		/// <summary>
		/// Parses the meta-element of the response and returns a sendActivationLink-response.
		/// </summary>
		/// <param name="endpointResponse">Response from remote endpoint.</param>
		/// <returns>Parsed response.</returns>
		private SendActivationLinkResponse ParseBadRequestMeta(RemoteEndpointResponse endpointResponse)
		{
			var errorCode = ActivationLinkErrorCode.Error;

			if (string.IsNullOrWhiteSpace(endpointResponse.Meta))
			{
				return new SendActivationLinkResponse(ActivationLinkStatus.ServerError, ActivationLinkErrorCode.None, "Meta-Element was null or empty.", string.Empty, string.Empty, string.Empty);
			}

			// Invalid input data
			ResponseMeta responseMeta = JsonConvert.DeserializeObject<ResponseMeta>(endpointResponse.Meta);

			// Null means a known error code, which becomes InvalidInformation with the server's
			// code and messages.
			var response = this.ParseBaseMeta(responseMeta, ref errorCode);
			if (response == null)
			{
				//Invalid Parameter in responsemeta-error
				if (responseMeta != null)
				{
					response = new SendActivationLinkResponse(ActivationLinkStatus.InvalidInformation, errorCode, responseMeta.Error.Message, responseMeta.Error.CustomerMessage, string.Empty, string.Empty);
				}
				//No responsemeta, but data can be empty
				else
				{
					response = new SendActivationLinkResponse(ActivationLinkStatus.InvalidInformation, errorCode, string.Empty, string.Empty, string.Empty, string.Empty);
				}
			}

			return response;
		}

		/// <summary>
		/// Parses the base of the meta-element of the response and returns a sendActivationLink-response.
		/// </summary>
		/// <param name="responseMeta">Meta data.</param>
		/// <param name="errorCode">Error code.</param>
		private SendActivationLinkResponse ParseBaseMeta(ResponseMeta responseMeta, ref ActivationLinkErrorCode errorCode)
		{
			// ResponseMeta could not be parsed.
			if (responseMeta == null)
			{
				// Returns a finished response when the meta cannot be used. Returns null when it
				// carries an error with a known code, leaving the caller to pick the status.
				return new SendActivationLinkResponse(ActivationLinkStatus.ServerError, ActivationLinkErrorCode.None, "could not parse meta data.", string.Empty, string.Empty, string.Empty);
			}

			// Server reports success, although an error was expected here.
			if (responseMeta.Status)
			{
				return new SendActivationLinkResponse(ActivationLinkStatus.ServerError, ActivationLinkErrorCode.None, "Status was true, but should be false.", string.Empty, string.Empty, string.Empty);
			}

			// If no error-object is available, then the server sent us crap.
			if (responseMeta.Error == null)
			{
				// Json.NET keeps the constructor's empty ResponseError when "error" is absent, so
				// only an explicit null reaches this check. An absent error goes on with Code 0.
				return new SendActivationLinkResponse(ActivationLinkStatus.ServerError, ActivationLinkErrorCode.None, "Error object was null.", string.Empty, string.Empty, string.Empty);
			}

			// Parse error-codes.
			var maxErrorCode = (int)Enum.GetValues(typeof(ActivationLinkErrorCode)).Cast<ActivationLinkErrorCode>().Max();
			// Casting an int to an enum never throws; any value is accepted, so the range is
			// checked next.
			errorCode = (ActivationLinkErrorCode)responseMeta.Error.Code;

			// Unknown error-code is delivered.
			if ((int)errorCode > maxErrorCode)
			{
				// Only codes above the largest enum value end here. Example: if the largest member
				// is 5, a code of 6 is rejected.
				return new SendActivationLinkResponse(ActivationLinkStatus.InvalidInformation, ActivationLinkErrorCode.None, "Invalid Code received.", string.Empty, string.Empty, string.Empty);
			}

			// Null tells the caller to build the status for its own HTTP code.
			return null;
		}

		#endregion
	}
}
