/*
 * Declares publishing and updating processes from a package stream with a document type conversion
 * delegate, plus syncing access rights, upgrading variables from designer data, loading diagrams
 * and updating process info or settings for a single instance.
 */
using System.Collections.Generic;
using System.IO;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Interfaces.Runtime
{
    public interface IProcessPublishStorage
    {
        DtoProcessInfo PublishProcess(Stream processPackage, DocumentTypeConversionDelegate docTypeDelegate);

        DtoProcessInfo UpdateProcess(Stream processPackage, DocumentTypeConversionDelegate docTypeDelegate);

        bool SynchroniseAccessRights(IList<DtoEnvironmentProcessRights> accessRights);

        int UpgradeVariablesFromDesigner(DtoUpgradedProcessVariables designerData);

        DtoDiagramData LoadDiagramForProcess(int processID);

        DtoProcessInfo UpdateProcessInfo(DtoProcessInfo process);

        DtoActivityInstanceInfo UpdateSettingsForSingleInstance(DtoDiagramShape instanceToUpdate);
    }
}
