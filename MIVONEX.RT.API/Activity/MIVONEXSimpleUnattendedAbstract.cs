namespace MIVONEX.RT.API.Activity
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using MIVONEX.Common.DTO;
    using MIVONEX.Common.Utilities;
    using MIVONEX.Common.Utilities.Activities;
    using MIVONEX.RT.API.Document;

    /// <summary>
    /// The base class for inheriting <see cref="ISTGUnattendedActivity"/>
    /// with the default serializable dictionary configuration
    /// of MIVONEX.Common.DTO.SerializableDictionary of string and string.
    /// </summary>
    [SuppressMessage(
    "Microsoft.Design",
    "CA1063:ImplementIDisposableCorrectly")]
    public abstract class MIVONEXSimpleUnattendedAbstract : ActivityConfigLoader<SerializableDictionary<string, string>>, ISTGUnattendedActivity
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
        /// Processes the specified work item in progress.
        /// </summary>
        /// <param name="workItemInProgress">The work item in progress.</param>
        /// <param name="documentToProcess">The document to process.</param>
        public abstract void Process(DtoWorkItemData workItemInProgress, MIVONEXDocument documentToProcess);

        #endregion
    }
}
