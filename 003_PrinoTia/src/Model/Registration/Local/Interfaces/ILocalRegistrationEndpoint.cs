using PrinoTia.Model.Registration.Local.Models;

namespace PrinoTia.Model.Registration.Local.Interfaces
{
    /// <summary>
    /// Read and Write exchange the whole LocalRegistrationData. Changing one registration means
    /// reading, modifying and writing all of it.
    /// </summary>
    public interface ILocalRegistrationEndpoint
    {
        /// <summary>
        /// Reads the data from local
        /// registration file.
        /// </summary>
        /// <returns>The LocalRegistrationData from the file storage</returns>
        LocalRegistrationData Read();

        /// <summary>
        /// Writes the data to the local
        /// registration file.
        /// </summary>
        /// <param name="data">The LocalRegistrationData to store</param>
        void Write(LocalRegistrationData data);
    }
}
