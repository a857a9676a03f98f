namespace MIVONEX.Common.Interfaces.Activities
{
    /// <summary>
    /// This interface allows for a platform defined callback to be set in the activity. 
    /// No custom code is allowed to be run in the implementation of the callback methods.
    /// The Platform and orchestration calls this interface to tell activities that need
    /// notifications to do some of their own work. The only purpose is to allow the platform to 
    /// cleanly send commands to activities that are part of the activity stack. 
    /// </summary>
    public interface ISTGActivityNotification
    {
        /// <summary>
        /// Per the contract above, the callback set here is platform code only, not custom activity
        /// code.
        /// </summary>
        void SetPlatformHeartbeatDelegate(PlatformHeartbeatDelegate platformHeartbeatDelegate);
        /// <summary>
        /// Terminate is a platform command. It must only signal the activity and run no custom
        /// work.
        /// </summary>
        void Terminate();
    }
}
