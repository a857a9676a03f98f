/*
 * Volume kinds as bit flags; All is 0x0F, the union of WorkItems, Documents, Pages and Media.
 */
using System;

namespace MIVONEX.Common.DTO.Licensing
{
    /// <summary>
    /// Types of volumes.
    /// </summary>
    [Flags]
    public enum DtoVolumeTypes
    {
        None = 0x00,
        WorkItems = 0x01,
        Documents = 0x02,
        Pages = 0x04,
        Media = 0x08,
        All = 0x0F
    }
}
