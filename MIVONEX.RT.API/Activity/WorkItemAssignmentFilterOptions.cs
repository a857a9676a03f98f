namespace MIVONEX.RT.API.Activity
{
    /// <summary>
    /// How the work item selection dialog filters work items by their assignment.
    /// </summary>
    public enum WorkItemAssignmentFilterOptions
    {
        /// <summary>
        /// All work items.
        /// </summary>
        None,

        /// <summary>
        /// Only the work items assigned to the user.
        /// </summary>
        AssignedToMe,

        /// <summary>
        /// The work items assigned to the user and the unassigned ones.
        /// </summary>
        AssignedToMeOrIsEmpty,
    }
}
