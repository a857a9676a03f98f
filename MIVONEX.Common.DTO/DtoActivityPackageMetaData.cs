/*
 * Describes an activity package by name, Guid and ID, hash and type, and lists the activities it
 * contains.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace MIVONEX.Common.DTO
{
    public class DtoActivityPackageMetaData
    {
        public string Name { get; set; }

        public string PackageGuid { get; set; }

        /// <summary>
        /// Activities is not initialized, so it is null until assigned.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "As this property is used for serialization it must contain the List")]
        public List<DtoPackageActivity> Activities { get; set; }

        public Guid PackageId { get; set; }

        public string PackageHash { get; set; }

        public DtoPackageType PackageType { get; set; }
    }
}
