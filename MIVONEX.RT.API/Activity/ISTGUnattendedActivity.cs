namespace MIVONEX.RT.API.Activity
{
    using System.Collections.Generic;
    using MIVONEX.Common.DTO;
    using MIVONEX.Common.Interfaces.Activities;
    using MIVONEX.RT.API.Document;

    /// <summary>
    /// An activity the platform runs on a locked work item and its document.
    /// </summary>
    public interface ISTGUnattendedActivity : ISTGActivity
    {
        /// <summary>
        /// Gets or sets the child work items.
        /// </summary>
        IList<DtoWorkItemData> ChildWorkItems { get; set; }

        /// <summary>
        /// Processes the work item in progress and its document.
        /// </summary>
        /// <param name="workItemInProgress">The work item in progress.</param>
        /// <param name="documentToProcess">The document to process.</param>
        void Process(DtoWorkItemData workItemInProgress, MIVONEXDocument documentToProcess);
    }
}
