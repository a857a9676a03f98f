using System;
using System.Diagnostics.CodeAnalysis;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Tags and DependantFiles are not allocated here; check for null before adding to them.
    /// </summary>
    public class DtoPackageActivity
    {
        public string FileName { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public Guid ActivityTypeGuid { get; set; }

        public string Icon { get; set; }

        public DtoIconType IconType { get; set; }

        public string Vendor { get; set; }

        public string Version { get; set; }

        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "Required due to serialization")]
        public System.Collections.Generic.List<string> Tags { get; set; }

        public bool DisableOldVersions { get; set; }

        public string Color { get; set; }

        public string EntryPoint { get; set; }

        public DtoActivityExecutionType ExecutionType { get; set; }

        public DtoPackageActivityType PackageType { get; set; }

        /// <summary>
        /// Not defaulted here, whereas DtoActivityInfo starts at AnyCPU; copy the value explicitly
        /// when mapping between them.
        /// </summary>
        public Enumerations.DtoActivityExecutionVersion ExecutionVersion { get; set; }

        public string BaseFolder { get; set; }

        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "Serialization requirement")]
        public System.Collections.Generic.List<string> DependantFiles { get; set; }

        public bool ContainsHelp { get; set; }

        public DtoActivityConfigurationType ConfigurationType { get; set; }

        /// <summary>
        /// Kept as a string so the DTO holds only primitives.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings", Justification = "as DTO contains only primitives, it is OK to have URL as string")]
        public string ActivityConfigurationURL { get; set; }

        /// <summary>
        /// Determines whether the package activity is valid.
        /// 
        /// When this property is false additional information is provided in <see cref="ValidationMessage"/> property.
        /// 
        /// The property is currently used by PSE to avoid erros when loading the activities.
        /// </summary>
        /// <value><c>true</c> if the package is valid; otherwise, <c>false</c>.</value>
        public bool IsValid { get; set; }
        
        /// <summary>
        /// Gets or sets the validation message otherwise.
        /// </summary>
        /// <value>The validation message.</value>
        public string ValidationMessage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// 
        /// This propety is used by Designer for more convinient packages installation process
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelected { get; set; }
    }
}
