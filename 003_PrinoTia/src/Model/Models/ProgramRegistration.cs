using System;

namespace PrinoTia.Model.Models
{
    /// <summary>
    /// One program's registration: the base of its trial and its activation flag.
    /// </summary>
    public class ProgramRegistration
    {
        public ProgramInformation ProgramInformation { get; set; }

        /// <summary>
        /// DateTime.MinValue means not set yet.
        /// </summary>
        public DateTime FirstLaunchDateTime { get; set; }

        public bool IsActivated { get; set; }

        public override bool Equals(object obj)
        {
            return obj is ProgramRegistration registration
                && Equals(ProgramInformation, registration.ProgramInformation)
                && FirstLaunchDateTime == registration.FirstLaunchDateTime
                && IsActivated == registration.IsActivated;
        }

        public override int GetHashCode()
        {
            int hash = 13;
            if (ProgramInformation != null) hash = (hash * 7) + ProgramInformation.GetHashCode();
            hash = (hash * 7) + FirstLaunchDateTime.GetHashCode();
            return (hash * 7) + IsActivated.GetHashCode();
        }
    }
}
