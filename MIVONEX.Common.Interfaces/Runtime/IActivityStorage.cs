using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using MIVONEX.Common.DTO;
using MIVONEX.Common.Interfaces.Utilities;

namespace MIVONEX.Common.Interfaces.Runtime
{
    /// <summary>
    /// Interface for activity storage.
    /// </summary>
    public interface IActivityStorage
    {
        /// <summary>
        /// Load all registered activities.
        /// </summary>
        /// <returns>List of registered activities.</returns>
        IList<DtoActivityInfo> LoadRegisteredActivities();
        
        /// <summary>
        /// Asynchronically load registered activities with given guid type.
        /// </summary>
        /// <param name="typeGuids">List of GUIDs to load.</param>
        /// <remarks>This method should be used for finding out various system types. E.g. find out
        /// image upload service types from the database.</remarks>
        /// <returns>List of registered activities. Could be empty list.</returns>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "This is an async method.")]
        Task<IList<DtoActivityInfo>> LoadRegisteredActivitiesAsync(IList<Guid> typeGuids);

        /// <summary>
        /// Load package for specific activity type.
        /// </summary>
        /// <param name="activityTypeId">Activity type unique identifier.</param>
        /// <returns>Disposable handle holding meta and stream filled with activity package contents.</returns>
        IStreamDisposableHandle LoadActivityPackage(Int32 activityTypeId);

        /// <summary>
        /// Load activity icon from specific activity with given id.
        /// </summary>
        /// <param name="activityID">Activity unique identifier.</param>
        /// <returns>Disposable handle holding meta and stream filled with activity contents.</returns>
        DtoActivityIcon LoadActivityIcon(Int32 activityID);

        /// <summary>
        /// Find activity type from name and version.
        /// </summary>
        /// <param name="activityName">Activity name to search for</param>
        /// <param name="activityVersion">Activity version to search for</param>
        /// <returns>List of matching activity types</returns>
        IList<DtoActivityInfo> FindActivityType(String activityName, String activityVersion);

        /// <summary>
        /// Delete activity type from repository.
        /// </summary>
        /// <param name="activityTypeID">Activity type unique identifier.</param>
        /// <returns>True if delete was successfull, otherwise false.</returns>
        Boolean DeleteActivityType(Int32 activityTypeID);

        /// <summary>
        /// Load activity type from repository.
        /// </summary>
        /// <param name="activityTypeID">Activity type unique identifier.</param>
        /// <returns>Activity type informations.</returns>
        DtoActivityInfo LoadActivityType(Int32 activityTypeID);

        /// <summary>
        /// Get system agents to start
        /// </summary>
        /// <returns>Server agents to start</returns>
        IList<DtoActivityInfo> GetSystemAgentsToStart();
    }
}
