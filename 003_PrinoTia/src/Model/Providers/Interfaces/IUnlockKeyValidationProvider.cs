/*
 * Contract for checking an unlock key against a name, returning true on a match.
 */
namespace PrinoTia.Model.Providers.Interfaces
{
    public interface IUnlockKeyValidationProvider
    {
        bool ValidateUnlockKey(string name, string key);
    }
}
