using System;

namespace PrinoTia.Model.Providers.Interfaces
{
    /// <summary>
    /// TrialCalculationProvider reads only UtcNow, so trial days ignore the local time zone.
    /// </summary>
    public interface IRegistrationTimeProvider
    {
        /// <summary>
        /// Gets the current local date time.
        /// </summary>
        /// <returns></returns>
        DateTime Now();

        /// <summary>
        /// Gets the current UTC date time.
        /// </summary>
        /// <returns></returns>
        DateTime UtcNow();
    }
}
