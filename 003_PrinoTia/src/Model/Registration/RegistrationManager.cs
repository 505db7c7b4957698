using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using AlbeLix.Models;
using CytaLin.Commons.Interfaces;
using PrinoTia.Helper;
using PrinoTia.Model.Interfaces;
using PrinoTia.Model.Models;
using PrinoTia.Model.Providers.Interfaces;
using PrinoTia.Model.Registration.Enums;
using PrinoTia.Model.Registration.Local.Interfaces;
using PrinoTia.Model.Registration.Remote.Enums;
using PrinoTia.Model.Registration.Remote.Interfaces;
using PrinoTia.Model.Registration.Remote.Models;

namespace PrinoTia.Model.Registration
{
    /// <summary>
    /// Joins the local registration file, the remote registration service and the trial
    /// calculation. Every call reads the local file before it writes it, so no stored record is
    /// lost.
    /// </summary>
    public class RegistrationManager : IRegistrationManager
    {
        private readonly IRemoteRegistrationService _remoteRegistrationService;
        private readonly ILocalRegistrationService _localRegistrationService;
        private readonly IEmailValidationProvider _emailValidationProvider;
        private readonly ITrialCalculationProvider _trialCalculationProvider;
        private readonly ICytaLin _log;

        public RegistrationManager(IRemoteRegistrationService remoteRegistrationService, ILocalRegistrationService localRegistrationService, IEmailValidationProvider emailValidationProvider, ITrialCalculationProvider trialCalculationProvider, ICytaLin log)
        {
            Guard.ThrowIfNull(remoteRegistrationService, nameof(remoteRegistrationService));
            Guard.ThrowIfNull(localRegistrationService, nameof(localRegistrationService));
            Guard.ThrowIfNull(emailValidationProvider, nameof(emailValidationProvider));
            Guard.ThrowIfNull(trialCalculationProvider, nameof(trialCalculationProvider));

            _remoteRegistrationService = remoteRegistrationService;
            _localRegistrationService = localRegistrationService;
            _emailValidationProvider = emailValidationProvider;
            _trialCalculationProvider = trialCalculationProvider;
            _log = log;
        }

        /// <summary>
        /// Registered when this major version is activated locally, or when the stored address is
        /// confirmed by the server (the activation is then stored); WaitingForActivation while
        /// the server does not know the address as confirmed; otherwise, also when the server
        /// cannot be asked, Unregistered. The activation link is not sent here.
        /// </summary>
        public async Task<RegistrationStatus> RegisterProgramOnline(AppInformation appInformation, CultureInfo currentCultureInfo, CancellationToken cancellationToken, User user = null)
        {
            Guard.ThrowIfNull(appInformation, nameof(appInformation));

            var registration = _localRegistrationService.GetProgramRegistration(appInformation.AppId, appInformation.Version);
            if (user != null)
                _localRegistrationService.SetLocalUser(user);

            if (_localRegistrationService.IsMajorVersionActivated(appInformation.AppId, appInformation.Version))
                return RegistrationStatus.Registered;

            if (!_localRegistrationService.HasLocalUserEmail())
                return RegistrationStatus.Unregistered;

            IsUserInNewsletterResponse response;
            try
            {
                response = await _remoteRegistrationService.IsUserInNewsletter(_localRegistrationService.GetLocalUserEmail(), appInformation, currentCultureInfo, cancellationToken);
            }
            catch (Exception e)
            {
                _log?.Error("Error while checking the registration online", e);
                return RegistrationStatus.Unregistered;
            }

            switch (response.UserInNewsletterStatus)
            {
                case UserInNewsletterStatus.Ok:
                    if (registration == null)
                    {
                        _localRegistrationService.AddProgramRegistration(new ProgramRegistration { ProgramInformation = new ProgramInformation(appInformation), IsActivated = true });
                    }
                    else
                    {
                        registration.IsActivated = true;
                        _localRegistrationService.UpdateProgramRegistration(registration);
                    }
                    return RegistrationStatus.Registered;
                case UserInNewsletterStatus.NotInNewsletter:
                    return RegistrationStatus.WaitingForActivation;
                default:
                    return RegistrationStatus.Unregistered;
            }
        }

        public bool NeedsRegistration(AppInformation appInformation)
        {
            Guard.ThrowIfNull(appInformation, nameof(appInformation));
            return !_localRegistrationService.IsMajorVersionActivated(appInformation.AppId, appInformation.Version);
        }

        public bool GotRegisteredAlready(AppInformation appInformation)
        {
            Guard.ThrowIfNull(appInformation, nameof(appInformation));
            return _localRegistrationService.GetProgramRegistration(appInformation.AppId, appInformation.Version) != null;
        }

        /// <summary>
        /// Stores the user and the program registration, then asks the server to send the link.
        /// An address the server corrects is stored as given back.
        /// </summary>
        public async Task<SendActivationLinkResponse> SendActivationLink(User user, AppInformation appInformation, CultureInfo cultureInfo, CancellationToken cancellationToken)
        {
            Guard.ThrowIfNull(user, nameof(user));
            Guard.ThrowIfNull(appInformation, nameof(appInformation));

            var registration = _localRegistrationService.GetProgramRegistration(appInformation.AppId, appInformation.Version);
            if (!_emailValidationProvider.IsEmailValid(user.Email))
                return new SendActivationLinkResponse(ActivationLinkStatus.InvalidInformation, ActivationLinkErrorCode.InvalidEmailAddress, "Invalid email address.", string.Empty, string.Empty, string.Empty);

            _localRegistrationService.SetLocalUser(user);
            if (registration == null)
                _localRegistrationService.AddProgramRegistration(new ProgramRegistration { ProgramInformation = new ProgramInformation(appInformation) });

            var response = await _remoteRegistrationService.SendActivationLink(user, appInformation, cultureInfo, cancellationToken);
            if (response.ActivationLinkStatus == ActivationLinkStatus.Created && !string.IsNullOrWhiteSpace(response.UserEmail) && response.UserEmail != user.Email)
            {
                user.Email = response.UserEmail;
                _localRegistrationService.SetLocalUser(user);
            }

            return response;
        }

        /// <summary>
        /// Stores the program registration if none exists, which starts the trial; an existing
        /// one keeps its first launch. It does not activate the program.
        /// </summary>
        public void RegisterProgramOffline(AppInformation appInformation)
        {
            Guard.ThrowIfNull(appInformation, nameof(appInformation));
            if (_localRegistrationService.GetProgramRegistration(appInformation.AppId, appInformation.Version) == null)
                _localRegistrationService.AddProgramRegistration(new ProgramRegistration { ProgramInformation = new ProgramInformation(appInformation) });
        }

        public User GetUser()
        {
            return _localRegistrationService.GetLocalUser();
        }

        /// <summary>
        /// The trial runs from the first launch; the first call without a stored registration
        /// stores one.
        /// </summary>
        public int GetDaysUntilProgramExpires(AppInformation _appInformation, int days = 30)
        {
            Guard.ThrowIfNull(_appInformation, nameof(_appInformation));
            RegisterProgramOffline(_appInformation);
            return _trialCalculationProvider.GetDaysUntilProgramExpires(_localRegistrationService.GetProgramRegistration(_appInformation.AppId, _appInformation.Version), days);
        }
    }
}
