using System;
using System.IO;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Interfaces.Activities
{
    /// <summary>
    /// Activities are IDisposable, so the code that creates an instance owns it and disposes it
    /// once the platform is done with it.
    /// </summary>
    public interface ISTGActivity : IDisposable
    {
        string Name { get; set; }
        DtoActivityInstanceInfo ActivityInfo { get; set; }
        /// <summary>
        /// This method is used to initialize the activities from configuration. It is called by the platform
        /// after the activity instance is physically created, and before any other method is called on 
        /// the instance. 
        /// 
        /// This method must not throw an exception. If a non-recoverable issue is found when loading the 
        /// configuration, or if any serious issue is detected, the function must return and an exception 
        /// must be raised from the Perform method.  
        /// </summary>
        /// <param name="configuration"></param>
        void Initialize(Stream configuration);
    }
}
