using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.Metadata;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace MIVONEX.Common.Interfaces.Designtime
{
    /// <summary>
    /// Interface for variable DTO persistance
    /// </summary>
    public interface IVariableStorage
    {
        /// <summary>
        /// Get list of variables.
        /// </summary>
        /// <returns>List of variables</returns>
        IList<DtoVariable> GetVariables();

        /// <summary>
        /// Create new variable.
        /// </summary>
        /// <param name="variable">Variable description</param>
        /// <returns>Created variable</returns>
        DtoVariable CreateVariable(DtoVariable variable);

        /// <summary>
        /// Update existing variable.
        /// </summary>
        /// <param name="variable">Variable description</param>
        /// <returns>Updated variable</returns>
        DtoVariable UpdateVariable(DtoVariable variable);

        /// <summary>
        /// Delete existing variable.
        /// </summary>
        /// <param name="variableId">Variable unique identifier</param>
        /// <returns>True in case deletion was successfull, otherwise false.</returns>
        Boolean DeleteVariable(Int32 variableId);

        /// <summary>
        /// Get list of variable values for variable description.
        /// </summary>
        /// <param name="variable">Variable description</param>
        /// <returns>List of variable values</returns>
        IList<DtoVariableValue> GetVariableValues(DtoVariable variable);

        /// <summary>
        /// Get variable value.
        /// </summary>
        /// <param name="variableValueId">Variable value unique identifier</param>
        /// <returns>Variable value description</returns>
        DtoVariableValue GetVariableValue(Int32 variableValueId);

        /// <summary>
        /// Get list of variable values for variable unique identifier.
        /// </summary>
        /// <param name="variableId">Variable unique identifier</param>
        /// <returns>List of variable values</returns>
        IList<DtoVariableValue> GetVariableValues(Int32 variableId);

        /// <summary>
        /// Check whether the given variable value already exists.
        /// </summary>
        /// <param name="entryToCheck">Variable value to check</param>
        /// <returns>Validation result</returns>
        DtoVariableValidationResult CheckExistingVariable(DtoVariableValue entryToCheck);

        /// <summary>
        /// Get list of variable values matching the given variable value.
        /// </summary>
        /// <param name="variableValue">Variable value description</param>
        /// <returns>List of variable values</returns>
        IList<DtoVariableValue> GetVariableValues(DtoVariableValue variableValue);

        /// <summary>
        /// Create new variable value.
        /// </summary>
        /// <param name="variableValue">Variable value description</param>
        /// <returns>Created variable value</returns>
        DtoVariableValue CreateVariableValue(DtoVariableValue variableValue);

        /// <summary>
        /// Update variable value
        /// </summary>
        /// <param name="variableValue">Variable value description</param>
        /// <returns>Updated variable value</returns>
        DtoVariableValue UpdateVariableValue(DtoVariableValue variableValue);

        /// <summary>
        /// Get all variable values for the given level.
        /// </summary>
        /// <param name="selectLevel">Variable value describing the level to select</param>
        /// <returns>List of variable values</returns>
        IList<DtoVariableValue> GetAllVariableValues(DtoVariableValue selectLevel);

        /// <summary>
        /// Delete existing variable value.
        /// </summary>
        /// <param name="variableValueId">Variable value unique identifier</param>
        /// <returns>True in case deletion was successfull, otherwise false.</returns>
        Boolean DeleteVariableValue(Int32 variableValueId);

        /// <summary>
        /// Get variable values for specific variable description.
        /// </summary>
        /// <param name="name">Variable name</param>
        /// <param name="type">Variable type</param>
        /// <returns>Variable values</returns>
        IList<DtoVariable> GetVariables(String name, InputType type);

        /// <summary>
        /// Import variable value into repository.
        /// </summary>
        /// <param name="dtoVariableValue">Variable value to import</param>
        /// <param name="importOptions">Import options</param>
        /// <returns>Newly imported variable value</returns>
        DtoVariableValue ImportVariableValue(DtoVariableValue dtoVariableValue, DtoProcessImportOptions importOptions);

        /// <summary>
        /// Update variable value process identifiers, without any extensive process validation.
        /// </summary>
        /// <param name="oldProcessID">Old process identifier</param>
        /// <param name="newProcessID">New process identifier</param>
        /// <returns>List of updated variables</returns>
        IList<DtoVariableValue> UpdateVariableValuesProcessID(Int32 oldProcessID, Int32 newProcessID);
    }
}
