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
                case DtoActivityExecutionType.ProcessTimer:
                    return typeof (ISTGProcessTimer);
                case DtoActivityExecutionType.SystemAgent:
                    return typeof (ISTGSystemAgentActivity);
                case DtoActivityExecutionType.UnattendedActivity:
                    return typeof (ISTGUnattendedActivity);
                default:
                    return null;
            }
        }
    }
}
