/*
 * Bundles a document stream with its list of per-stream data and an endpoint version number.
 */
using System.Collections.Generic;
using System.IO;
namespace MIVONEX.Common.DTO
{
    public class DownloadDocumentStreamResult
    {
       public IList<DocumentStreamData> DocumentStreamDatas { get; set; }
       public Stream DocumentStream { get; set; }
       public int EndpointVersion { get; set; }
    }
}
