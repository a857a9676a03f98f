/*
 * Client callback told which pause or resume action type applies to one activity instance.
 */
using System;
using MIVONEX.Common.DTO.Enumerations;

namespace MIVONEX.Common.Interfaces.Signaling
{
    public interface IConfigHubActivityEventsClient
    {
        void OnActivityAction(Int32 activityInstanceId, DtoPauseResumeActionType actionType);
    }
}
