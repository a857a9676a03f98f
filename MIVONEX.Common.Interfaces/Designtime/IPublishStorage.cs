/*
 * Declares storage for published process versions and also inherits the base storage and logger
 * interfaces. A published package is addressed by process id plus major and minor version, and its
 * stream comes back as an IStreamDisposableHandle. It also validates publish or single-instance
 * update data against an environment, records publish mappings, moves records to a new process id
 * and deletes the listed versions.
 */
using MIVONEX.Common.DTO;
using MIVONEX.Common.Interfaces.MIVONEXSystem;
using MIVONEX.Common.Interfaces.Utilities;
using System.Collections.Generic;
using System.IO;

namespace MIVONEX.Common.Interfaces.Designtime
{
    public interface IPublishStorage : ISTGStorageBase, ISTGLoggerBase
    {
        IList<DtoPublishedProcessData> LoadPublishedProcessesForProcesses(int processID);
        DtoPublishedProcessData LoadPublishedProcessData(int processID, int majorVersion, int minorVersion);
        IStreamDisposableHandle LoadPublishedProcessPackageStream(int processID, int majorVersion, int minorVersion);
        IList<DtoPublishedProcessData> UpdatePublishedProcessesProcessID(int oldProcessID, int newProcessID);
        DtoEnvironment ValidatePublishJobData(DtoPublishInfo info);
        DtoEnvironment ValidatePublishJobData(DtoSingleInstanceUpdateData info);
        DtoPublishedProcessData CreatePublishedProcess(Stream processPackage, int processId);
        DtoPublishedProcessData UpdatePublishedProcess(Stream processPackage, int processId);
        void CreatePublishMappings(DtoPublishInfo publishInfo);
        int DeletePublishedProcessesForProcesses(int processID, IList<int> versionsToDelete);
    }
}
