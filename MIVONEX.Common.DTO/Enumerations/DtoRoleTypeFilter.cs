namespace MIVONEX.Common.DTO.Enumerations
{
    public enum DtoRoleTypeFilter
    {
         /// <summary>
         /// All is zero, so an unset filter value is All.
         /// </summary>
         All,
         RuntimeOnly, //Process, ProcessMonitor
         RuntimeWithLogin,//Process, ProcessMonitor, Login
         DesigntimeOnly,//ProcessEditor, ProcessEditorPublish
         DesigntimeWithLogin //ProcessEditor, ProcessEditorPublish, Login
    }
}
