/*
 * Links an activity type GUID and a version string to an activity package GUID.
 */
namespace MIVONEX.Common.DTO
{
    using System;

    public class DtoActivityTypeToPackageIdMapping
    {
        public Guid ActivityPackageId { get; set; }

        public Guid ActivityTypeGuid { get; set; }

        public string Version { get; set; }
    }
}
