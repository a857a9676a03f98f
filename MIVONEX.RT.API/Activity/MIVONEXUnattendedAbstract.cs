namespace MIVONEX.RT.API.Activity
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using MIVONEX.Common.DTO;
    using MIVONEX.Common.Utilities;
    using MIVONEX.Common.Utilities.Activities;
    using MIVONEX.RT.API.Document;

    /// <summary>
    /// The base class for inheriting <see cref="ISTGUnattendedActivity"/>.
    /// </summary>
    /// <typeparam name="TActivityConfig">the type of the configuration object</typeparam>
    [SuppressMessage(
    "Microsoft.Design",
    "CA1063:ImplementIDisposableCorrectly")]
    public abstract class MIVONEXUnattendedAbstract<TActivityConfig> : ActivityConfigLoader<TActivityConfig>, ISTGUnattendedActivity where TActivityConfig : ActivityConfigBase<TActivityConfig>, new()
    {
        #region ISTGUnattendedActivity Members

        /// <summary>
        /// Gets or sets the child work items.
        /// </summary>
        /// <value>The child work items.</value>
        [SuppressMessage("Microsoft.Usage",
                         "CA2227:CollectionPropertiesShouldBeReadOnly",
                         Justification = "It must be possible to assign this property from outside")]
        public IList<DtoWorkItemData> ChildWorkItems { get; set; }

        /// <summary>
        /// Method Process.
        /// Method where the task to be completed by the Activity is performed.
        /// </summary>
        /// <param name="workItemInProgress">
        /// WorkItemInProgress (MIVONEX.Common.DTO.DtoWorkItemData).
        /// it is the workItem that the system instantiates and brings to run the Activity.
        /// </param>
        /// <param name="documentToProcess">
        /// DocumentToProcess (MIVONEX.RT.API.Document.MIVONEXDocument).
        /// is the document that the system instantiates and brings in a deserialized way to manipulate it in the Platform.
        /// </param>
        public abstract void Process(DtoWorkItemData workItemInProgress, MIVONEXDocument documentToProcess);

        #endregion
    }
}
