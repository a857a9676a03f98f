/*
 * Client callback naming the activity server whose configuration changed.
 */
using System;

namespace MIVONEX.Common.Interfaces.Signaling
{
    public interface IConfigHubActivityServerConfigurationChangeClient
    {
        void OnActivityServerConfigurationChanged(Int32 activityServerId);
    }
}
