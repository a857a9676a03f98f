namespace MIVONEX.RT.API.Activity
{
    using System;
    using MIVONEX.Common.DTO;
    using MIVONEX.Common.Interfaces.Activities;

    /// <summary>
    /// An activity driven by an attended client application.
    /// </summary>
    public interface ISTGExternalActivity : ISTGActivity
    {
        /// <summary>
        /// Lets the user pick and lock a work item.
        /// </summary>
        /// <param name="workItemSelectionDialogSettings">The work item selection dialog settings.</param>
        /// <returns>The locked work item, or null.</returns>
        [Obsolete("This method uses UI frameworks, it has been moved to " +
            "MIVONEX.RT.API.UiExtensions.LockWorkItemDialog.LockWorkItem. This method will be " +
            "removed in version 3+.", false)]
        DtoWorkItemData LockWorkItem(WorkItemSelectionDialogSettings workItemSelectionDialogSettings);
    }
}
