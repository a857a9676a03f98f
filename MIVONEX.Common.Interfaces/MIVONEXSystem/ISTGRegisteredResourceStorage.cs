using System.Collections.Generic;
using MIVONEX.Common.DTO.MIVONEXSystem;

namespace MIVONEX.Common.Interfaces.MIVONEXSystem
{
    /// <summary>
    /// RegisterResource throws on error, while the remove method reports its outcome as a bool.
    /// </summary>
    public interface ISTGRegisteredResourceStorage
    {
        IList<DtoRegisteredResource> LoadRegisteredResources(int maxItems);

        IList<DtoRegisteredResourceTreeData> LoadRegisteredResourcesTree();

        DtoRegisteredResource LoadRegisteredResource(int registeredResourceId);

        /// <summary>
        /// Adds the registered resource point to the persistence context.
        /// </summary>
        /// <param name="dtoRegisteredResource">The dto registered resource.</param>
        [System.Obsolete("This method is obsolete. Please use RegisterResource method")]
        void AddRegisteredResource(DtoRegisteredResource dtoRegisteredResource);


        /// <summary>
        /// Registers the point in the resource storage. Throws exception on error.
        /// </summary>
        /// <param name="dtoRegisteredResource">The dto registered resource.</param>
        DtoRegisteredResource RegisterResource(DtoRegisteredResourcePoint dtoRegisteredResource);


        /// <summary>
        /// Returns a bool instead of throwing, unlike RegisterResource.
        /// </summary>
        bool RemoveRegisteredResource(int registeredResourceId);

        void PersistSystemPerformanceData(DtoResourceStatus status);

        /// <summary>
        /// Takes no cut-off, so the age limit is decided by the implementation.
        /// </summary>
        int CleanOldSystemPerformanceData();
    }
}
