/*
 * Bit flags for process monitor rights; each value is its own power of two, so rights combine with
 * |, e.g. Login | PreviewDocument = 17. Using EditWorkItem raises an obsolete warning at compile
 * time.
 */
using System;

namespace MIVONEX.Common.DTO.Enumerations
{
    [Flags]
    public enum DtoProcessMonitorPermissions
    {
        None = 0,
        Login = 1,
        CreateWorkItem = 2,

        [Obsolete("Not used anymore, use ChangeWorkItemStatus, ChangeWorkItemActivity, ChangeWorkItemPriority, ShowWorkItemAudit permissions")]
        EditWorkItem = 4,
        DeleteWorkItem = 8,
        PreviewDocument = 16,
        CreateDocument = 32,
        EditDocument = 64,
        DeleteDocument = 128,
        ChangeWorkItemStatus = 256,
        ChangeWorkItemActivity = 512,
        ChangeWorkItemPriority = 1024,
        ShowWorkItemAudit = 2048,
        PauseProcess = 4096,
    }
}
