/*
 * Three states a registration check can report back to its caller.
 */
namespace PrinoTia.Model.Registration.Enums
{
    public enum RegistrationStatus
    {
        Registered,
        WaitingForActivation,
        Unregistered
    }
}
