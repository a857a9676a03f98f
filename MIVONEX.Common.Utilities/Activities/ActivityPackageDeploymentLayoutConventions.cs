/*
 * Builds the deployed folder of one activity version under a base directory.
 */
using System.IO;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Utilities.Activities
{
    /// <summary>
    /// Where a deployed activity version lives: {base}/Activities/{ActivityTypeGuid}/{ActivityVersion}.
    /// </summary>
    public static class ActivityPackageDeploymentLayoutConventions
    {
        public const string ActivitiesFolder = "Activities";

        public static string GetDeployedActivityFullPath(string baseDirectory, DtoActivityInfo activityInfo)
        {
            // Format "N" writes the Guid as 32 hex digits with no hyphens or braces, so the folder
            // name has no separators.
            return Path.Combine(baseDirectory, ActivitiesFolder, activityInfo.ActivityTypeGuid.ToString("N"), activityInfo.ActivityVersion);
        }
    }
}
