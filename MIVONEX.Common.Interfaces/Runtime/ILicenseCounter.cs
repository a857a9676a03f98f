/*
 * Declares counters for consumed documents, pages, media and work items, plus access to a counter
 * stash and a DtoVolumeData snapshot.
 */
using MIVONEX.Common.DTO.Licensing;

namespace MIVONEX.Common.Interfaces.Runtime
{
    public interface ILicenseCounter
    {
        void ConsumeDocuments(int consumedDocuments);
        void ConsumePages(int consumedPages);
        void ConsumeMedia(int consumedMedia);
        void ConsumeWorkitems(int consumedWorkItems);
        ICounterStash GetStash();
        DtoVolumeData GetWeakCounterData();
    }
}
