/*
 * Carries a published process package as a raw byte array together with its integer ID. The
 * property hands out the same array reference it stores.
 */
using System.Diagnostics.CodeAnalysis;

namespace MIVONEX.Common.DTO
{
    public class DtoPublishedProcessPackage
    {
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "As package has to be stored as byte array, it is OK to expose it")]
        public byte[] ProcessPackageData { get; set; }
        public int ID { get; set; }
    }
}
