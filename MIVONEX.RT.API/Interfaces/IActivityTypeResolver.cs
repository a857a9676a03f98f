using System;
using MIVONEX.Common.DTO;

namespace MIVONEX.RT.API.Interfaces
{
    /// <summary>
    /// Gives the interface an activity of an execution type implements.
    /// </summary>
    public interface IActivityTypeResolver
    {
        /// <summary>
        /// Gets the activity interface of the execution type, or null.
        /// </summary>
        Type GetActivityTypeInterface(DtoActivityExecutionType executionType);
    }
}
