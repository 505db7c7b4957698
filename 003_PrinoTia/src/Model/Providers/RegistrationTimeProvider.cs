/*
 * Supplies the system clock, local and UTC, behind an interface so another clock can be
 * substituted.
 */
using System;
using PrinoTia.Model.Providers.Interfaces;

namespace PrinoTia.Model.Providers
{
    public class RegistrationTimeProvider : IRegistrationTimeProvider
    {
        public DateTime Now() => DateTime.Now;
        public DateTime UtcNow() => DateTime.UtcNow;
    }
}
