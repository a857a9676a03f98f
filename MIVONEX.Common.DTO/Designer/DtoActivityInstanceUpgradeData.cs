using System;

namespace MIVONEX.Common.DTO.Designer
{
    /// <summary>
    /// Document Type Activity Upgrade Data
    /// </summary>
    public class DtoActivityInstanceUpgradeData
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DtoActivityInstanceUpgradeData()
        {
        }

        /// <summary>
        /// Gets or sets the activity instance ID.
        /// </summary>
        public int ActivityInstanceID { get; set; }

        /// <summary>
        /// Gets or sets the activity type ID.
        /// </summary>
        public int ActivityTypeID { get; set; }

        /// <summary>
        /// Gets or sets the name of the activity instance.
        /// </summary>
        public string ActivityInstanceName { get; set; }

        /// <summary>
        /// Gets or sets the name of the activity type.
        /// </summary>
        public string ActivityTypeName { get; set; }

        /// <summary>
        /// Gets or sets the current version.
        /// </summary>
        public string VersionCurrent { get; set; }

        /// <summary>
        /// Gets or sets the final version number.
        /// </summary>
        public string VersionFinal { get; set; }

        /// <summary>
        /// Id of the final version document activity
        /// </summary>
        public int VersionFinalActivityTypeID { get; set; }
    }
}
