using MIVONEX.Common.DTO.Metadata;
using System;
using System.ComponentModel.DataAnnotations;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// DTO Variable Value Class
    /// </summary>
    public class DtoVariableValue : DtoBase<DtoVariableValue>
    {
        /// <summary>
        /// the Identifier
        /// </summary>
        [Key]
        public int ID { get; set; }

        /// <summary>
        /// Gets or sets the variable identifier.
        /// </summary>
        /// <value>
        /// The variable identifier.
        /// </value>
        [Ignore]
        public int? VariableID { get; set; }

        /// <summary>
        /// Gets or sets the client organization identifier.
        /// </summary>
        /// <value>
        /// The client organization identifier.
        /// </value>
        [Ignore]
        public int? ClientOrganizationID { get; set; }

        /// <summary>
        /// Gets or sets the project identifier.
        /// </summary>
        /// <value>
        /// The project identifier.
        /// </value>
        [Ignore]
        public int? ProjectID { get; set; }

        /// <summary>
        /// Gets or sets the designer process identifier.
        /// </summary>
        /// <value>
        /// The designer process identifier.
        /// </value>
        [Ignore]
        public int? DesignerProcessID { get; set; }

        /// <summary>
        /// Gets or sets the environment identifier.
        /// </summary>
        /// <value>
        /// The environment identifier.
        /// </value>
        [Ignore]
        public int? EnvironmentID { get; set; }

        /// <summary>
        /// Gets or sets the variable.
        /// </summary>
        /// <value>
        /// The variable.
        /// </value>
        [Ignore]
        public DtoVariable Variable { get; set; }

        /// <summary>
        /// Gets or sets the remote object.
        /// </summary>
        /// <value>
        /// The remote object.
        /// </value>
        [Ignore]
        public DtoStoredFile StoredFile { get; set; }

        /// <summary>
        /// Gets or sets the remote object identifier.
        /// </summary>
        /// <value>
        /// The remote object identifier.
        /// </value>
        [Ignore]
        public Guid? StoredFileID { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        [Required(ErrorMessage = "Value is required")]
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the variable level calculated after reading the objectreference.
        /// </summary>
        /// <value>
        /// The variable value level.
        /// </value>
        [Ignore]
        public VariableValueLevel VariableLevel { get; set; }

        /// <summary>
        /// Gets or sets the name of the scope.
        /// </summary>
        /// <value>
        /// The name of the scope.
        /// </value>
        [Ignore]
        public String ScopeName { get; set; }

        /// <summary>
        /// Gets the variable level value.
        /// </summary>
        /// <returns>the variable value level</returns>
        public VariableValueLevel GetVariableLevelValue()
        {
            // Global is the fallback when no scope ID is set.
            var level = VariableValueLevel.Global;

            // The checks run from the narrowest scope to the widest and stop at the first non-null
            // ID. For example, ProjectID 5 plus EnvironmentID 2 gives Environment, and only
            // ClientOrganizationID 7 gives Client. The level is recomputed from the IDs on every
            // call, and VariableLevel is neither read nor updated.
            if (EnvironmentID != null)
            { level = VariableValueLevel.Environment; }
            else if (DesignerProcessID != null)
            { level = VariableValueLevel.Process; }
            else if (ProjectID != null)
            { level = VariableValueLevel.Project; }
            else if (ClientOrganizationID != null)
            { level = VariableValueLevel.Client; }
            return level;
        }
    }
}
