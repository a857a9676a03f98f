using System;

namespace MIVONEX.Common.DTO.MIVONEXSystem
{
    /// <summary>
    /// Defines the range of numbers for the sources of the log messages.
    /// Enum values represents the first digit in the component Id.
    /// </summary>
    /// Codes are set as follows: interval by the major version and then increments (this should be sufficient to cover internal design) 
    public enum MIVONEXLogMessageSource
    {
        /// <summary>
        /// Values are explicit, so reordering members keeps them; a new member needs an unused
        /// number.
        /// </summary>
        None = 0,

        //UI and Controlles  101 - 199
        ApiController = 10,

        //Services 201 - 399
        AuthenticationService = 101,
        /// <summary>
        /// Service values share a hundreds digit per group: 2xx here, 3xx for DesignerService and
        /// SystemMonitorService.
        /// </summary>
        DocumentService = 201,
        ThinDocumentService = 202,
        ProcessService = 203,
        ConfigurationService = 204,
        DesignerService = 301,
        SystemMonitorService = 302,

        //MIVONEX Activity 401 - 499
        Activity = 400,

        //MIVONEX Platform extension 501 - 999
        //MIVONEX Runnable units
        ServiceHost = 501,
        ActivityLauncher = 502,
        ActivityHost = 503,
        
        //AD Layer 1001 - 1999
        Storage = 1000,
        PublishStorage = 1001,
        ActivityInstanceStorage = 1002,

        //Processors and Executors 2001 - 2999
        DocumentDrivenProcessor = 2011,
        /// <summary>
        /// The tens digit separates processors (201x) from executors (202x); the units digit
        /// separates document-driven from timer-driven.
        /// </summary>
        TimerDrivenProcessor = 2012,
        DocumentDrivenExecutor = 2021,
        TimerDrivenExecutor = 2022,

        //Profile Counters 3001 - 4000
        ProcessPerformanceCounters = 3001,
        ActivityHostPerformanceCounters = 3002,

        // Web, Services 10001 -
        Owin = 10000,
    }
}
