/*
 * Maps an activity execution type to the interface type that matches it: TimeDriven to
 * ISTGProcessTimer, System to ISTGSystemAgentActivity and DocumentDriven to
 * ISTGUnattendedActivity.
 */
using MIVONEX.Common.DTO;
using System;
using MIVONEX.Common.Utilities.Activities;
using MIVONEX.RT.API.Activity;

namespace MIVONEX.RT.API.Interfaces
{
    public class ActivityTypeResolver : IActivityTypeResolver
    {
        public Type GetActivityTypeInterface( DtoActivityExecutionType executionType )
        {
            switch (executionType)
            {
                case DtoActivityExecutionType.TimeDriven:
                    return typeof (ISTGProcessTimer);
                case DtoActivityExecutionType.System:
                    return typeof (ISTGSystemAgentActivity);
                case DtoActivityExecutionType.DocumentDriven:
                    return typeof (ISTGUnattendedActivity);
                // Any other enum value gives null instead of throwing, so callers need a null
                // check.
                default:
                    return null;
            }
        }
    }
}
