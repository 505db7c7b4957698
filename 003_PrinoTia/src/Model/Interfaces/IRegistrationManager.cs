using AlbeLix.Models;
using PrinoTia.Model.Registration.Enums;
using PrinoTia.Model.Registration.Remote.Models;
using PrinoTia.ViewModel.Enums;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using PrinoTia.Model.Models;

namespace PrinoTia.Model.Interfaces
{
    /// <summary>
    /// Entry point for registration that combines the local registration file with requests to the
    /// remote portal. RegisterProgramOnline reports its outcome as a RegistrationStatus whose first
    /// member, Registered, is also the default value, so a status that was never assigned reads as
    /// registered. NeedsRegistration, GotRegisteredAlready, GetUser, RegisterProgramOffline and
    /// GetDaysUntilProgramExpires are synchronous, while the methods that reach the portal are
    /// tasks taking a CancellationToken. In RegisterProgramOnline the token comes before the user
    /// because optional parameters must be last. The 30-day default of GetDaysUntilProgramExpires
    /// matches the default of ITrialCalculationProvider.
    /// </summary>
    public interface IRegistrationManager
    {
        /// <summary>
        /// Registers the program online by accepting an online request.
        /// In its last step, the email is sent with a unique link to activate the account.
        /// The response of this is cached and checked if it got the response "Created".
        /// If this remote response is negative, not "Created", it refreshes the data and
        /// informs the user.
        /// </summary>
        /// <param name="appInformation">Cached appInformation from main app</param>
        /// <param name="currentCultureInfo">The CultureInfo for the language settings, reacted upon in
        /// the end of the registration process. The request activation link response will
        /// contain language indepentend strings. To provide a customer with a human known language,
        /// we read the CurrentCulture.Name to get the traditional string.</param>
        /// <param name="cancellationToken">The CancellationToken for this task</param>
        /// <param name="user">If this is the first request, or the user registers on an 
        /// unregistered copy, the user information can be insert here explicitly.</param>
        /// <returns></returns>
        Task<Model.Registration.Enums.RegistrationStatus> RegisterProgramOnline(AppInformation appInformation, CultureInfo currentCultureInfo, CancellationToken cancellationToken, Models.User user = null);

        /// <summary>
        /// Checks the local registration file if the program
        /// is registered locally.
        /// If it is, it gets refreshed.
        /// </summary>
        /// <returns></returns>
        bool NeedsRegistration(AppInformation appInformation);

        /// <summary>
        /// Checks the local registration file if the program
        /// got registered.
        /// This will return true if it got a registration in
        /// the past. Use NeedsRegistration() to know if it
        /// needs to refresh this registration.
        /// This method does not trigger a refresh process,
        /// and retunrs only the results of the locally
        /// cached informations.
        /// </summary>
        /// <param name="appInformation">The AppInformation with AppId/Name and Version</param>
        /// <returns>True if the local file contains the
        /// program, false otherwise.</returns>
        bool GotRegisteredAlready(AppInformation appInformation);

        /// <summary>
        /// Sends a link to activate the account to given mail address.
        /// </summary>
        /// <param name="user">The user email adress is needed.</param>
        /// <param name="appInformation">The AppInformation with AppId/Name and Version</param>
        /// <param name="cultureInfo">The CultureInfo to geht the CurrentCulture.Name which is send to registration</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The response from the remote portal</returns>
        Task<SendActivationLinkResponse> SendActivationLink(User user, AppInformation appInformation, CultureInfo cultureInfo, CancellationToken cancellationToken);

        /// <summary>
        /// Registers the program offline and sets the timestamp that is needed as a base for the trial
        /// of the program.
        /// Will use the freshly refreshed date to derive the trial duration.
        /// </summary>
        void RegisterProgramOffline(AppInformation appInformation);

        /// <summary>
        /// Gets the stored user information.
        /// The user information gets updated whenever the program gets a remote response.
        /// You should always use the freshest information from the remote portal to make sure
        /// that the user data is present after an uninstallation.
        /// The reason for this is that one user can have multiple installations on multiple computers.
        /// </summary>
        /// <returns></returns>
		User GetUser();

        /// <summary>
        /// Gets how much days are left until the program expires.
        /// Offers a calculation to determine how much days are left when a program is using a trial.
        /// Will retrieve registration informations from file. So no request will be performed.
        /// </summary>
        /// <param name="_appInformation">The AppInformation to clarify the stored registration</param>
        /// <param name="days">The total days from installation until the moment when the trial expires.</param>
        /// <returns>The days until the programm expires.</returns>
        int GetDaysUntilProgramExpires(AppInformation _appInformation, int days = 30);
    }
}
