/*
 * Groups the design-time storage interfaces behind one object, with 26 read-only properties
 * covering activities, packages, bundles, snapshots, clients, diagrams, document and media types,
 * licenses, environments, files, index fields, processes, projects, publishing, system monitoring,
 * tables and columns, users, variables, upgrades, roles and permissions. A consumer holding this
 * object can reach any of these storages without receiving each one separately.
 */
using MIVONEX.Common.Interfaces.Designtime;
using System.Diagnostics.CodeAnalysis;

namespace MIVONEX.Common.Interfaces
{
    /// <summary>
    /// The empty-interface analyzer rule is suppressed for this type.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1040:AvoidEmptyInterfaces")]
    public interface ISTGDesigntimeStorages
    {
        IActivityInstanceStorage ActivityInstanceStorage { get; }
        IActivityStorage ActivityStorage { get; }
        IActivityPackageStorage ActivityPackageStorage { get; }
        IActivityBundleStorage ActivityBundleStorage { get; }
        IActivityServerConfigurationSnapshotStorage ActivityServerConfigurationSnapshotStorage { get; }
        IClientStorage ClientStorage { get; }
        IDesignerStorage DesignerStorage { get; }
        IDocumentTypeStorage DocumentTypeStorage { get; }
        ILicenseStorage LicenseStorage { get; }
        ILicenseAuditStorage LicenseAuditStorage { get; }
        IEnvironmentStorage EnvironmentStorage { get; }
        IFileStorage FileStorage { get; }
        IIndexFieldStorage IndexFieldStorage { get; }
        IMediaTypeStorage MediaTypeStorage { get; }
        IProcessStorage ProcessStorage { get; }
        IProjectStorage ProjectStorage { get; }
        IPublishStorage PublishStorage { get; }
        ISystemMonitorStorage SystemMonitorStorage { get; }
        ITableColumnStorage TableColumnStorage { get; }
        ITableStorage TableStorage { get; }
        IUserStorage UserStorage { get; }
        IVariableStorage VariableStorage { get; }
        IUpgradeStorage UpgradeStorage { get; }
        IRolesStorage RolesStorage { get; }
        IRoleInstancesStorage RoleInstancesStorage { get; }
        IPermissionStorage PermissionStorage { get; }

    }

}
