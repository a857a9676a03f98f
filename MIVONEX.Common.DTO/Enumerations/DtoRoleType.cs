namespace MIVONEX.Common.DTO.Enumerations
{
    /// <summary>
    /// Process is zero and the default; inserting or reordering members changes their numeric
    /// values.
    /// </summary>
    public enum DtoRoleType
    {
        Process,

        /// <summary>
        /// Role for Control Center
        /// </summary>
        Login,


        /// <summary>
        /// Process Monitor execution permissions
        /// </summary>
        ApplicationProcessMonitor,

        /// <summary>
        /// Process Editor Publish execution permissions
        /// </summary>
        ApplicationProcessEditorPublish,

        /// <summary>
        /// Process Editor execution permissions
        /// </summary>
        ApplicationProcessEditor,
    }
}
