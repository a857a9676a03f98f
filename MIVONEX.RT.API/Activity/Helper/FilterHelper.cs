/*
 * Builds placeholder view models that stand for all processes and all activity instances; both
 * placeholders use ID -1 with a localized name.
 */
using MIVONEX.Common.DTO;
using MIVONEX.RT.API.Activity.ViewModels;
using MIVONEX.RT.API.Properties;

namespace MIVONEX.RT.API.Activity.Helper
{
    internal class FilterHelper
    {
        #region Equality Filters

            #region "Process Helpers"

                /// <summary>
                /// Create ProcessViewModel for all Proccesses
                /// </summary>
                /// <returns></returns>
                internal static ProcessViewModel createAllProcessesViewModel()
                {
                    // ID -1 makes ProcessViewModel.DisplayName show the name alone without a
                    // version, since that property drops the version for IDs of zero or less.
                    return new ProcessViewModel(new DtoProcessInfo() { ProcessID = -1, ProcessName = Resources.FilterHelper_Name_AllProcesses, ProcessVersionMajor = 0, ProcessVersionMinor = 0 });
                }

            #endregion
            #region "Activity Helpers"

                /// <summary>
                /// Create ActivityInstanceViewModel for all activities
                /// </summary>
                /// <returns></returns>
                internal static ActivityInstanceViewModel createAllInstancesViewModel()
                {
                    // Only the ID and the localized name are set on the DTO; every other field
                    // keeps its default.
                    return new ActivityInstanceViewModel(new DtoActivityInstanceInfo() { ActivityInstanceID = -1, ActivityInstanceName = Resources.FilterHelper_Name_AllActivityInstances }, false);
                }

            #endregion
        #endregion

    }
}
