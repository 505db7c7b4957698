using PrinoTia.Helper;
using PrinoTia.Model.Models;
using PrinoTia.Model.Providers.Interfaces;

namespace PrinoTia.Model.Providers
{
    public class TrialCalculationProvider : ITrialCalculationProvider
    {
        private IRegistrationTimeProvider _registrationTimeProvider;
        /// <summary>
        /// Every day count reads this injected clock, so a fixed clock fixes all results.
        /// </summary>
        public TrialCalculationProvider(IRegistrationTimeProvider registrationTimeProvider)
        {
            Guard.ThrowIfNull(registrationTimeProvider, nameof(registrationTimeProvider));
            _registrationTimeProvider = registrationTimeProvider;
        }

        /// <summary>
        /// Calculates how much days are left until the program expires.
        /// This will work for 30 days. If less time is needed,
        /// you have to pass the specific timespan as parameter.
        /// </summary>
        /// <param name="programRegistration"></param>
        /// <param name="days">Total days to calculate</param>
        /// <returns>The amount of days left until the program expires. 
        /// The value is negative if the program has expired.</returns>
        public int GetDaysUntilProgramExpires(ProgramRegistration programRegistration, int days = 30)
        {
            // Example: a first launch 2 days ago with 30 days gives 28. A first launch 31 days ago
            // gives -1.
            var past = GetDaysSinceInstallation(programRegistration);
            return days - past;
        }
        
        /// <summary>
        /// Calculates the amount of days since the first program start.
        /// </summary>
        /// <param name="programRegistration"></param>
        /// <returns>The amount of days since installation or 0 if the 
        /// registration is null.</returns>
        public int GetDaysSinceInstallation(ProgramRegistration programRegistration)
        {
            // Null counts as a fresh install, so a missing registration is never expired with the
            // default 30 days.
            if (programRegistration == null)
                return 0;
            // ToUniversalTime treats an Unspecified kind as local time. Both sides are cut to the
            // UTC date, so a launch late yesterday counts as one full day.
            var dateExtracted = programRegistration.FirstLaunchDateTime.ToUniversalTime().Date;
            var timeSpan = _registrationTimeProvider.UtcNow().Date - dateExtracted;
            return timeSpan.Days;
        }

        /// <summary>
        /// Check if the program has expired.
        /// By default, this offers a 30 day timespan after 
        /// first program launch.
        /// If this timespan is not enough, use the second parameter to change this duration.
        /// </summary>
        /// <param name="programRegistration"></param>
        /// <param name="days">Allowed days before the program has expired.</param>
        /// <returns>True if the program has expired, otherwise false.</returns>
        public bool HasProgramExpired(ProgramRegistration programRegistration, int days = 30 )
        {
            var past = GetDaysSinceInstallation(programRegistration);
            // The check is strictly below zero, so on the last allowed day 0 days remain and the
            // program still runs.
            return days - past < 0;
        }

       
    }
}
