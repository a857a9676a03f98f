/*
 * Declares design-time persistence of activity types: loading all of them or those of one
 * execution type, loading icons and icon types, deleting singly or in batch, creating and
 * updating, listing tags, listing versions by integer id or Guid, and registering an activity from
 * package metadata, a package stream and icon bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Interfaces.Designtime
{
    /// <summary>
    /// Storage interface to handle activity related method calls to DB.
    /// </summary>
    public interface IActivityStorage
    {
        IList<DtoDesignerActivity> LoadAllActivities();
        DtoDesignerActivity LoadActivity(int activityId);
        IList<DtoDesignerActivity> LoadActivitiesOfExecutionType(DtoActivityExecutionType executionType);

        DtoActivityIcon LoadActivityIcon(int activityId);
        DtoIconType LoadActivityIconType(int activityId);

        bool DeleteActivity(int activityID);
        /// <summary>
        /// The batch delete returns a list of ints rather than one bool.
        /// </summary>
        IList<int> DeleteActivities(IList<int> activityIDs);

        DtoDesignerActivity CreateActivity(DtoDesignerActivity activity);
        bool UpdateActivity(DtoDesignerActivity activity);
        IList<DtoDesignerActivityTag> LoadAllTags();

        IList<DtoDesignerActivity> LoadActivityVersions(int activityTypeId);
        IList<DtoDesignerActivity> LoadActivityVersions(Guid activityTypeGuid);

        #region Plugin Provisioning

        DtoDesignerActivity RegisterActivity(DtoActivityPackageMetaData metaData, Stream packageStream, byte[] activityIcon);

        #endregion
    }
}
