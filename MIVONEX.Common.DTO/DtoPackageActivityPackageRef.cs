/*
 * Ties a package activity to the package that owns it, with its icon as a stream and the owner's
 * ID, type and hash.
 */
using System;
using System.IO;

namespace MIVONEX.Common.DTO
{
    public class DtoPackageActivityPackageRef
    {
        public DtoPackageActivity PackageActivity { get; set; }

        public Stream IconAsStream { get; set; }

        public Guid OwnerPackageID { get; set; }

        public DtoPackageType OwnerPackageType { get; set; }

        public string OwnerPackageHash { get; set; }
        
        /// <summary>
        /// The owner package stream comes from a delegate that takes a Guid, so nothing is read
        /// until a caller invokes it.
        /// </summary>
        public Func<Guid, Stream> OwnerPackageStreamGetter { get; set; }

        public Guid DesignTimeRowGuid { get; set; }

    }
}
