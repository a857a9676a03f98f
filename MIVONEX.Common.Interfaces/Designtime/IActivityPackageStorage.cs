/*
 * Declares storage for activity packages: creating a package from a file path and registering its
 * activities, appending a child package from a stream, listing child packages or packages per
 * activity or process, and loading package content as an IStreamDisposableHandle.
 */
using MIVONEX.Common.DTO;
using MIVONEX.Common.Interfaces.Utilities;
using System;
using System.Collections.Generic;
using System.IO;

namespace MIVONEX.Common.Interfaces.Designtime
{
    public interface IActivityPackageStorage
    {
        void CreateActivityPackageAndRegisterActivities(DtoActivityPackageMetaData metaData, string pathToPackageFile);
        void AppendChildPackage(DtoActivityPackageMetaData metaData, Stream packageStream);
        IStreamDisposableHandle LoadActivityPackageForActivityType(int activityTypeId);
        IList<DtoActivityPackage> GetChildPackages(int packageId);
        IList<DtoActivityPackage> GetPackagesForActivity(int activityTypeId);
        IList<Tuple<DtoActivityPackage, DtoDesignerActivity>> GetActivityPackagesForProcess(int processId);
        IStreamDisposableHandle LoadActivityPackage(int activityPackageId);
    }
}
