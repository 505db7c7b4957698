using PrinoTia.Model.Models;

namespace PrinoTia.Model.Registration.Local.Interfaces
{
    /// <summary>
    /// Versions are doubles, so "1.10" and "1.1" are the same number and 1.10 sorts below 1.9.
    /// Version strings with more than one dot cannot be represented. Here a program is identified
    /// by AppId and version only, whereas LocalRegistrationData.Add also matches AppName.
    /// </summary>
    public interface ILocalRegistrationService
    {
        /// <summary>
        /// Determines if the program version has been registered
        /// by reading the local registration file.
        /// If the program with that version has not been registered
        /// yet, it will return null.
        /// </summary>
        /// <param name="appId"></param>
        /// <param name="versionNumber"></param>
        /// <returns>ProgramRegistration for the given parameters</returns>
        ProgramRegistration GetProgramRegistration(int appId, double versionNumber);

        /// <summary>
        /// Checks if there is a user or if it is empty.
        /// </summary>
        /// <returns>True, if there is a local registration user object.
        /// False otherwise.</returns>
        bool HasLocalUserEmail();

        /// <summary>
        /// Gets the local Email from registration file.
        /// </summary>
        /// <returns>The local email</returns>
        string GetLocalUserEmail();

        /// <summary>
        /// Determines if the minor version of the program with
        /// the given appId is registered marked as activated.
        /// It is sufficient to have the major version matching,
        /// because the upgrading process is eased to the customer.
        /// Otherwise use the GetProgramRegistration.
        /// </summary>
        /// <param name="AppId">The appId to determine the program</param>
        /// <param name="versionNumber">The major versionNumber for the program.</param>
        /// 
        /// <returns>True if the cached registration  for the major program version is registered
        /// and activated. False otherwise.</returns>
        bool IsMajorVersionActivated(int AppId, double versionNumber);

        /// <summary>
        /// Adds a program registration to local user registration file
        /// after the user has submitted his personal information.
        /// These are mailadress, first and lastname of the user.
        /// </summary>
        void AddProgramRegistration(ProgramRegistration registration);

        /// <summary>
        /// Updates the registration timestamp for a given program.
        /// </summary>
        /// <param name="registration"></param>
        void UpdateProgramRegistration(ProgramRegistration registration);

        /// <summary>
        /// Gets the local user.
        /// </summary>
        /// <returns>User from registration file.
        /// If no user exists yet, it will return null.</returns>
        User GetLocalUser();

        /// <summary>
        /// Sets the user to the local registration file.
        /// </summary>
        /// <param name="user"></param>
        void SetLocalUser(User user);
    }
}
