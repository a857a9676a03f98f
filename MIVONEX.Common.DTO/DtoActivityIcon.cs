/*
 * Pairs an icon's raw image bytes with its icon type and the activity execution type it belongs
 * to.
 */
namespace MIVONEX.Common.DTO
{
    using Enumerations;
    using System.Diagnostics.CodeAnalysis;

    public class DtoActivityIcon
    {
        public DtoIconType IconType { get; set; }
        
        public DtoActivityExecutionType ActivityExecutionType { get; set; }
        
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        public byte[] IconData { get; set; }
    }
}
