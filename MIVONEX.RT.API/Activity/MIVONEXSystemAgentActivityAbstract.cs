namespace MIVONEX.RT.API.Activity
{
    using System.Diagnostics.CodeAnalysis;
    using MIVONEX.Common.Interfaces;
    using MIVONEX.Common.Interfaces.Activities;
    using MIVONEX.Common.Utilities;
    using MIVONEX.Common.Utilities.Activities;
    using MIVONEX.RT.API.Interfaces;

    /// <summary>
    /// The base class for inheriting <see cref="ISTGSystemAgentActivity"/>.
    /// </summary>
    /// <typeparam name="TActivityConfig">the type of the configuration object</typeparam>
    [SuppressMessage(
    "Microsoft.Design",
    "CA1063:ImplementIDisposableCorrectly")]
    public abstract class MIVONEXSystemAgentActivityAbstract<TActivityConfig> : ActivityConfigLoader<TActivityConfig>, ISTGSystemAgentActivity, ISTGActivityNotification, ISTGProcessTimer where TActivityConfig : ActivityConfigBase<TActivityConfig>, new()
    {
        /// <summary>
        /// Performs the work of the system agent activity.
        /// </summary>
        /// <param name="processLayer">The standard process layer.</param>
        /// <param name="configurationLayer">The configuration layer.</param>
        public abstract void Process(ISTGProcess processLayer, ISTGConfiguration configurationLayer);

        /// <summary>
        /// Sets the platform heartbeat delegate to be executed regularly to signal the platform
        /// that the activity is still running.
        /// </summary>
        /// <param name="platformHeartbeatDelegate">The platform heartbeat delegate.</param>
        public abstract void SetPlatformHeartbeatDelegate(PlatformHeartbeatDelegate platformHeartbeatDelegate);

        /// <summary>
        /// Instructs the System Agent Activity to stop without waiting for completion
        /// of the Process method.
        /// </summary>
        public abstract void Terminate();
    }
}
