/*
 * Asynchronous remote calls for the registration flow: a newsletter membership lookup by email,
 * and a request to send a user an activation link. Each call takes app information, a culture and
 * a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Globalization;
using AlbeLix.Models;
using PrinoTia.Model.Registration.Remote.Models;
using PrinoTia.Model.Models;

namespace PrinoTia.Model.Registration.Remote.Interfaces
{
    public interface IRemoteRegistrationService
    {
        Task<IsUserInNewsletterResponse> IsUserInNewsletter(string eMail, AppInformation appInformation, CultureInfo cultureInfo, CancellationToken cancellationToken);
        Task<SendActivationLinkResponse> SendActivationLink(User user, AppInformation appInformation, CultureInfo cultureInfo, CancellationToken cancellationToken);
    }
}
