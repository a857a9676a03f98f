using System;
using System.Linq;

namespace MIVONEX.Common.DTO.Document
{
    /// <summary>
    /// Copied from WIA, adopted to our naming conventions
    /// Page flags are defined similarly to WIA_DPS_ values.
    /// The flags values are bit fields, and can be used in combinations.
    /// </summary>
    [Flags]
    public enum DtoPageFlags : Int32
    {
        /// <summary>
        /// Each flag is a distinct bit and values combine, so test with HasFlag or a mask.
        /// </summary>
        None = 0x00,
        Empty = 0x01,
        ContainsImage = 0x02,
        UnknownRotation = 0x04,
        NoRotation = 0x08,
        Rotated_90CW = 0x10,
        Rotated_UpsideDown = 0x20,
        Rotated_90CCW = 0x40
    }
}
