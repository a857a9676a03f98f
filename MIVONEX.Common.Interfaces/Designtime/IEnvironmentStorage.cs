using MIVONEX.Common.DTO;
using System.Collections.Generic;

namespace MIVONEX.Common.Interfaces.Designtime
{
    /// <summary>
    /// Environment Storage Interface
    /// </summary>
    public interface IEnvironmentStorage
    {
        /// <summary>
        /// this function is to Get All Environments
        /// </summary>
        /// <returns>list of all environment </returns>
        IList<DtoEnvironment> GetAllEnvironments();

        /// <summary>
        /// This function is to Get an environment.
        /// </summary>
        /// <param name="environmentId">environment id </param>
        /// <returns>Returns environment if it exists.</returns>
        DtoEnvironment GetEnvironment(int environmentId);


        /// <summary>
        /// This function is to Register New Environment.
        /// </summary>
        /// <param name="newEnvironment">this is the new environment object to be registered .</param>
        /// <returns>If the registration is successfull: the environment object with the new environment id .
        /// If the registration isn't successfull: null</returns>
        DtoEnvironment RegisterNewEnvironment(DtoEnvironment newEnvironment);

        /// <summary>
        /// This function is to Update an Environment.
        /// </summary>
        /// <param name="environment">the environment object to be updated.</param>
        /// <returns>the updated environment object if environment was updated successfully, otherwise it returns null.</returns>
        DtoEnvironment EditEnvironment(DtoEnvironment environment);

        /// <summary>
        /// this function is to Delete an Environment.
        /// </summary>
        /// <param name="environmentId">the environment id to be deleted. </param>
        /// <returns>Returns true if environment is deleted successfully, otherwise it returns false.</returns>
        bool DeleteEnvironment(int environmentId);

        /// <summary>
        /// Gets all top-level (without the ingredients) environment-process mappings
        /// </summary>
        /// <returns>A list of all top-level environment-process mappings</returns>
        IList<DtoEnvironmentProcessMapping> GetAllEnvironmentProcessMappings();

        /// <summary>
        /// Changes all the Environment to Process relationships to a new processID (used for process import)
        /// </summary>
        /// <param name="oldProcessID">The old ProcessID</param>
        /// <param name="newProcessID">The new ProcessID</param>
        /// <returns>List of environment to process relationships</returns>
        IList<DtoEnvironmentProcessMapping> UpdateEnvironmentProcessesProcessID(int oldProcessID, int newProcessID);
    }
}
