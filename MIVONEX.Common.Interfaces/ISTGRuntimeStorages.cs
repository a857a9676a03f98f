/*
 * Groups the runtime storages behind one object: permissions, activities and their instances,
 * processes, publishing, statistics, work items, heartbeats, audits, document and media types,
 * indexes, registration, server configuration, license counters, environment information,
 * event-driven notifications and system settings. Document and media storages have a default plus
 * a lookup by storage identifier; event-driven stream storage has only the lookup. It also lists
 * storage connections, checks database health and opens transactions.
 */
using System.Diagnostics.CodeAnalysis;
using MIVONEX.Common.DTO;
using MIVONEX.Common.Interfaces.Runtime;
using System.Collections.Generic;

namespace MIVONEX.Common.Interfaces
{
    public interface ISTGRuntimeStorages 
    {
        DtoServiceLocationHealth CheckDB();

        IPermissionStorage PermissionStorage { get; }

        IActivityStorage ActivityStorage { get; }
        IActivityInstanceStorage ActivityInstanceStorage { get; }
        IProcessStorage ProcessStorage { get; }
        IProcessPublishStorage ProcessPublishStorage { get; }
        IProcessStatisticsStorage ProcessStatisticsStorage { get; }
        IWorkItemStorage WorkItemStorage { get; }
        IHeartbeatStorage HeartbeatStorage { get; }
        IWorkItemAuditStorage WorkItemAuditStorage { get; }

        IDocumentStorage DefaultDocumentStorage { get; }
        IDocumentTypeStorage DocumentTypeStorage { get; }
        IDocumentMediaStorage DefaultDocumentMediaStorage { get; }
        IMediaTypeStorage MediaTypeStorage { get; }
        IDocumentIndexStorage DocumentIndexStorage { get; }
        IDocumentStorage GetDocumentStorage(int documentStorageIdentifier);
        IDocumentMediaStorage GetDocumentMediaStorage(int documentStorageIdentifier);

        IList<DTODocumentStorageConnection> GetAvailableDocumentStorages();
        DTODocumentStorageConnection GetDocumentStorageInfo(int storageID);

        IRegistrationStorage RegistrationStorage { get; }
        IActivityServerConfigurationStorage ActivityServerConfigurationStorage { get; }
        ILicenseCounterStorage LicenseCounterStorage { get; }
        IEnvironmentInformationStorage EnvironmentInformationStorage { get; }
        IEventDrivenNotificationsStorage EventDrivenNotificationsStorage { get; }
        ISystemSettingsStorage SystemSettingsStorage { get; }

        /// <summary>
        /// A transaction is tied to a Guid and one document storage id, and is disposable, so it
        /// can be scoped with a using block.
        /// </summary>
        ITransaction BeginTransaction(System.Guid transactionId, int documentStorageId);


        IEventDrivenStreamStorage GetEventDrivenStreamStorage(int documentStorageIdentifier);
    }
}
