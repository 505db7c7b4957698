/*
 * Holds the local user and the program registrations that the local endpoint reads and writes. Add
 * replaces matching entries or appends, and it always clears activation. Equals and GetHashCode
 * treat the registrations as an unordered collection.
 */
using PrinoTia.Helper;
using PrinoTia.Model.Models;
using System.Collections.Generic;
using System.Linq;

namespace PrinoTia.Model.Registration.Local.Models
{
    public class LocalRegistrationData
    {
        public User User { get; set; }
        public List<ProgramRegistration> ProgramRegistrations { get; set; }

        public LocalRegistrationData()
        {
            ProgramRegistrations = new List<ProgramRegistration>();
        }

        /// <summary>
        /// Add or update a registration.
        /// If the program registration already exists
        /// it is overwritten.
        /// </summary>
        /// <param name="registration">
        /// The registration to add.
        /// </param>
        public void Add(ProgramRegistration registration)
        {
            Guard.ThrowIfNull(registration, nameof(registration));

            // Every entry with the same AppId, an ordinal-equal AppName and a version not above
            // the new one is replaced by this same object. Higher versions stay, and the new one
            // is then appended beside them. With v1.0 and v2.0 stored, adding v1.5 replaces v1.0
            // only.
            var wasRegistered = false;
            for (var i = 0; i < ProgramRegistrations.Count; i++)
                if (ProgramRegistrations[i].ProgramInformation.AppId == registration.ProgramInformation.AppId
                    && string.Equals(ProgramRegistrations[i].ProgramInformation.AppName, registration.ProgramInformation.AppName)
                    && ProgramRegistrations[i].ProgramInformation.Version <= registration.ProgramInformation.Version)
                {
                    ProgramRegistrations[i] = registration;
                    ProgramRegistrations[i].IsActivated = false;
                    wasRegistered = true;
                }

            // Activation is cleared on both paths, and this changes the caller's object itself.
            if (!wasRegistered)
            {
                registration.IsActivated = false;
                ProgramRegistrations.Add(registration);
            }
            
        }

        public override bool Equals(object obj)
        {
            var item = obj as LocalRegistrationData;
            if (item == null)
            {
                return false;
            }
            bool registrationsEqual = false;
            if (ProgramRegistrations != null && item.ProgramRegistrations != null)
            {
                // Matching counts plus containment through each item's Equals, so [a, a, b] and
                // [a, b, b] also compare equal.
                registrationsEqual = ProgramRegistrations.Count == item.ProgramRegistrations.Count && ProgramRegistrations.All(k => item.ProgramRegistrations.Contains(k));
            }
            else
            {
                // A null list equals only another null list, not an empty one.
                registrationsEqual = ProgramRegistrations == null && item.ProgramRegistrations == null;
            }
            // object.Equals counts two null users as equal and otherwise calls User.Equals.
            var userEquals = object.Equals(User, item.User);
            return registrationsEqual && userEquals;
        }

        public override int GetHashCode()
        {
            // A null user, or a null or empty list, skips its step. Distinct stops duplicate
            // registrations from cancelling out under XOR, since a ^ a is 0.
            var hashCode = 13; // prime number
            if (User != null) { hashCode = (hashCode * 7) + User.GetHashCode(); }
            // Equals ignores order and list identity, so the items are combined regardless of order.
            if (ProgramRegistrations != null && ProgramRegistrations.Count > 0) { hashCode = (hashCode * 7) + ProgramRegistrations.Distinct().Aggregate(0, (h, r) => h ^ (r?.GetHashCode() ?? 0)); }

            return hashCode;
        }
    }
}
