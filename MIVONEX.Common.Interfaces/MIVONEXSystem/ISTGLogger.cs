/*
 * Declares an obsolete logger contract that merges log4net's ILog with IPlatformLogger and adds a
 * settable message source and activity instance context; each use raises a compiler warning.
 */
using log4net;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.MIVONEXSystem;
using System;

namespace MIVONEX.Common.Interfaces.MIVONEXSystem
{
    [Obsolete("Please use the new MIVONEX.Common.Interfaces." + nameof(IPlatformLogger) + " from now on. " +
                              "This interface will not compile anymore in the next major version.")]
    public interface ISTGLogger : ILog, IPlatformLogger
    {
        MIVONEXLogMessageSource MessageSource { get; set; }
        DtoActivityInstanceInfo ActivityInstanceInfo { get; set; }
    }
}
