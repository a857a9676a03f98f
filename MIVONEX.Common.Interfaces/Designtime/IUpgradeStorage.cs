using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Interfaces.Designtime
{
    /// <summary>
    /// Interface for upgrade and mapping of process variables
    /// </summary>
    public interface IUpgradeStorage
    {
        /// <summary>
        /// Get process activity instances.
        /// </summary>
        /// <param name="processID">Process unique identifier</param>
        /// <param name="environmentID">environment unique identifier</param>
        /// <returns>Process activity instances</returns>
        IList<DtoActivityInstanceInfo> GetMapedActivityInstances(Int32 processID, Int32 environmentID);

        /// <summary>
        /// Load all variables for the specified process
        /// </summary>
        /// <param name="processID">Process unique identifier</param>
        /// <param name="environmentID">environment unique identifier</param>
        /// <returns>Variable values</returns>
        IList<DtoVariableValue> LoadVariablesInProcess(Int32 processID, Int32 environmentID);

        /// <summary>
        /// Upgrade process variables mappings 
        /// </summary>
        /// <param name="processID">Process unique identifier</param>
        /// <param name="environmentID">environment unique identifier</param>
        /// <returns>True in case upgrade was successfull</returns>
        Boolean UpgradeProcessVariables(Int32 processID, Int32 environmentID);

        /// <summary>
        /// Prepare variables for upgrade
        /// </summary>
        /// <param name="processID">Process unique identifier</param>
        /// <param name="environmentID">environment unique identifier</param>
        /// <returns>Object holding the list of matching variables</returns>
        DtoUpgradedProcessVariables PrepareVariablesForUpgrade(Int32 processID, Int32 environmentID);
    }
}
