using System;
using System.Linq;
using PrinoTia.Helper;
using PrinoTia.Model.Models;
using PrinoTia.Model.Providers.Interfaces;
using PrinoTia.Model.Registration.Local.Interfaces;
using PrinoTia.Model.Registration.Local.Models;

namespace PrinoTia.Model.Registration.Local
{
	/// <summary>
	/// Caches the last data read from the endpoint. Every getter reads the file again and replaces
	/// the cache. The mutators change the cache and write it back whole.
	/// </summary>
	public class LocalRegistrationService : ILocalRegistrationService
	{
		private LocalRegistrationData _localRegistrationData;
		private readonly ILocalRegistrationEndpoint _localRegistrationEndpoint;
		private readonly IRegistrationTimeProvider _registrationTimeProvider;

		public LocalRegistrationService(ILocalRegistrationEndpoint localRegistrationEndpoint, IRegistrationTimeProvider registrationTimeProvider)
		{
			Guard.ThrowIfNull(localRegistrationEndpoint, nameof(localRegistrationEndpoint));
			Guard.ThrowIfNull(registrationTimeProvider, nameof(registrationTimeProvider));

			this._localRegistrationEndpoint = localRegistrationEndpoint;
			this._registrationTimeProvider = registrationTimeProvider;

			this._localRegistrationData = new LocalRegistrationData();
		}

		/// <summary>
		/// Returns a program-registration, based on the local registration data.
		/// </summary>
		/// <param name="appId">Application id.</param>
		/// <param name="versionNumber">Version number.</param>
		/// <returns>NULL, if either not program registration, or activation exists.</returns>
		public ProgramRegistration GetProgramRegistration(int appId, double versionNumber)
		{
			// A failed read leaves the cache null, so the next mutator reads once more through
			// CreateRegistrationDataIfNecessary.
			this._localRegistrationData = this._localRegistrationEndpoint.Read();
			if (this._localRegistrationData == null)
			{
				return null;
			}

			// Matches by major version. For 3.2, records 3.0 and 3.7 qualify and 4.0 does not. The
			// highest version wins; among equal versions the earlier entry wins, because the
			// ordering is stable.
			return this._localRegistrationData.ProgramRegistrations
				.Where(p => p.ProgramInformation.AppId == appId && Math.Floor(p.ProgramInformation.Version) == Math.Floor(versionNumber))
				.OrderByDescending(p => p.ProgramInformation.Version)
				.FirstOrDefault();
		}

		/// <summary>
		/// Checks, whether an email address for the user is known.
		/// </summary>
		/// <returns>True, if an email address is known.</returns>
		public bool HasLocalUserEmail()
		{
			this._localRegistrationData = this._localRegistrationEndpoint.Read();

			// Missing data, a missing user and a blank address all give false.
			return this._localRegistrationData?.User != null && !string.IsNullOrWhiteSpace(this._localRegistrationData.User.Email);
		}

		/// <summary>
		/// Retrieves the locally known user's email address.
		/// </summary>
		public string GetLocalUserEmail()
		{
			this._localRegistrationData = this._localRegistrationEndpoint.Read();
			if (this._localRegistrationData == null || this._localRegistrationData.User == null)
			{
				// Gives an empty string when nothing is stored. A stored user without an address
				// can still give null.
				return string.Empty;
			}

			return this._localRegistrationData.User.Email;
		}

		/// <summary>
		/// Checks, if the program had been activated a sepcified version.
		/// </summary>
		/// <returns>True, if program had been activated before.</returns>
		public bool IsMajorVersionActivated(int appId, double versionNumber)
		{
			this._localRegistrationData = this._localRegistrationEndpoint.Read();
			if (this._localRegistrationData == null)
			{
				return false;
			}

			// Any activated record of the same app and major version counts. Example: an activated
			// 2.1 makes 2.9 true, but not 3.0.
			return this._localRegistrationData.ProgramRegistrations
				.Where(p => p.ProgramInformation.AppId == appId && p.IsActivated && Math.Floor(p.ProgramInformation.Version) == Math.Floor(versionNumber))
				.Any();
		}

		/// <summary>
		/// Returns the locally known user.
		/// </summary>
		/// <returns>Locally known user.</returns>
		public User GetLocalUser()
		{
			this._localRegistrationData = this._localRegistrationEndpoint.Read();
			// If the read failed, this creates a new User and writes it. Data read back without a
			// user returns null, because a user is added only when no data is cached.
			this.CreateRegistrationDataIfNecessary();

			return this._localRegistrationData.User;
		}

		/// <summary>
		/// Adds a program-registration instance to the list of locally known program registrations.
		/// </summary>
		/// <param name="registration">Registration to add locally.</param>
		public void AddProgramRegistration(ProgramRegistration registration)
		{
			Guard.ThrowIfNull(registration, nameof(registration));
			this.CreateRegistrationDataIfNecessary();

			// DateTime.MinValue marks an unset launch time. It is replaced with UTC now, which
			// changes the caller's object.
			if (registration.FirstLaunchDateTime == DateTime.MinValue) registration.FirstLaunchDateTime = this._registrationTimeProvider.UtcNow();

			// There is no duplicate check, so a second record for the same app and version is
			// appended.
			this._localRegistrationData.ProgramRegistrations.Add(registration);
			this._localRegistrationEndpoint.Write(this._localRegistrationData);
		}

		/// <summary>
		/// Overwrites specific properties of a registration.
		/// </summary>
		/// <param name="registration">Registration to set locally.</param>
		public void UpdateProgramRegistration(ProgramRegistration registration)
		{
			Guard.ThrowIfNull(registration, nameof(registration));
			this.CreateRegistrationDataIfNecessary();

			// Uses an exact version match, unlike the major-version lookups. Only the launch time
			// and the activation flag are copied, onto the first match.
			ProgramRegistration localRegistration = this._localRegistrationData.ProgramRegistrations.FirstOrDefault(d => d.ProgramInformation.AppId == registration.ProgramInformation.AppId && d.ProgramInformation.Version == registration.ProgramInformation.Version);
			if (localRegistration != null)
			{
				localRegistration.FirstLaunchDateTime = registration.FirstLaunchDateTime;
				localRegistration.IsActivated = registration.IsActivated;
			}
			else
			{
				// If no local ProgramRegistration exist, add the parameter-Registration.
				this._localRegistrationData.ProgramRegistrations.Add(registration);
			}

			this._localRegistrationEndpoint.Write(this._localRegistrationData);
		}

		/// <summary>
		/// Stores a locally known user.
		/// </summary>
		/// <param name="user">User to set locally.</param>
		public void SetLocalUser(User user)
		{
			Guard.ThrowIfNull(user, nameof(user));
			this.CreateRegistrationDataIfNecessary();

			this._localRegistrationData.User = user;
			this._localRegistrationEndpoint.Write(this._localRegistrationData);
		}

		/// <summary>
		/// Ensures the availability of the local registration data.
		/// </summary>
		private void CreateRegistrationDataIfNecessary()
		{
			if (this._localRegistrationData == null)
			{
				if (this._localRegistrationEndpoint != null)
				{
					// Reads the file first, so existing records are kept before anything is added.
					this._localRegistrationData = this._localRegistrationEndpoint.Read() ?? new LocalRegistrationData();

					// Create user if not existing
					if (this._localRegistrationData.User == null)
					{
						this._localRegistrationData.User = new User();
						// Written at once, so the file holds a user even if no other change
						// follows.
						this._localRegistrationEndpoint.Write(this._localRegistrationData);
					}
				}
				else
				{
					this._localRegistrationData = new LocalRegistrationData();

					// Create user if not existing
					if (this._localRegistrationData.User == null)
					{
						this._localRegistrationData.User = new User();
					}
				}
			}
		}
	}
}
