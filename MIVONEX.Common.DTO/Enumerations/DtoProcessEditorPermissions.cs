/*
 * Bit flags for process editor rights; combine with |, e.g. Login | Publish = 3.
 */
using System;

namespace MIVONEX.Common.DTO.Enumerations
{
    [Flags]
    public enum DtoProcessEditorPermissions
    {
        None = 0,
        Login = 1,
        Publish = 2,
        AssignRoles = 4,
        EditProject = 8,
    }
}
