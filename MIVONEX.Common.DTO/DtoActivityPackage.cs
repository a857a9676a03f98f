/*
 * Describes an activity package by its deployment payload, package type, hash string, GUID and
 * integer ID.
 */
namespace MIVONEX.Common.DTO
{
    using System;

    public class DtoActivityPackage
    {
        public DtoActivityDeploymentPackage DeploymentPackage { get; set; }

        public DtoPackageType PackageType { get; set; }

        public string PackageHash { get; set; }

        public Guid PackageId { get; set; }

        public int ID { get; set; }
    }
}
