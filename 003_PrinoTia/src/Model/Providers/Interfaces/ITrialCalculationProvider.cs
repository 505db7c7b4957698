using PrinoTia.Model.Models;

namespace PrinoTia.Model.Providers.Interfaces
{
    /// <summary>
    /// Days are whole UTC calendar days. HasProgramExpired is true exactly when
    /// GetDaysUntilProgramExpires would be negative. With 30 days the program is still valid on day
    /// 30 and expired on day 31. A null registration counts as zero days and so is never expired
    /// for non-negative days.
    /// </summary>
    public interface ITrialCalculationProvider
    {
        /// <summary>
        /// Calculates how much days are left until the program expires.
        /// This will work for 30 days. If less time is needed,
        /// you have to pass the specific timespan as parameter.
        /// </summary>
        /// <param name="programRegistration"></param>
        /// <param name="days">Total days to calculate</param>
        /// <returns>The amount of days left until the program expires. The value is negative if the program has expired.</returns>
        int GetDaysUntilProgramExpires(ProgramRegistration programRegistration, int days = 30);

        /// <summary>
        /// Calculates the amount of days since the first program start.
        /// </summary>
        /// <param name="programRegistration"></param>
        /// <returns>The amount of days since installation or 0 if the registration is null.</returns>
        int GetDaysSinceInstallation(ProgramRegistration programRegistration);

        /// <summary>
        /// Check if the program has expired.
        /// By default, this offers a 30 day timespan after 
        /// first program launch.
        /// If this timespan is not enough, use the second parameter to change this duration.
        /// </summary>
        /// <param name="programRegistration"></param>
        /// <param name="days">Allowed days before the program has expired.</param>
        /// <returns>True if the program has expired, otherwise false.</returns>
        bool HasProgramExpired(ProgramRegistration programRegistration, int days = 30);
    }
}
