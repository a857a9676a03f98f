/*
 * License action flags; Split | Merge = 3 marks both, None is 0.
 */
using System;

namespace MIVONEX.Common.DTO.Licensing
{
    [Flags]
    public enum DtoLicenseAction
    {
        None = 0x000,
        Split = 0x001,
        Merge = 0x002
    }
}
