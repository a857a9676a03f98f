namespace MIVONEX.RT.API.Activity
{
    using System.Diagnostics.CodeAnalysis;
    using MIVONEX.Common.Utilities;
    using MIVONEX.Common.Utilities.Activities;
    using MIVONEX.RT.API.Interfaces;

    /// <summary>
    /// The base class for inheriting <see cref="ISTGProcessTimer"/>.
    /// </summary>
    /// <typeparam name="TActivityConfig">The type of the configuration object</typeparam>
    [SuppressMessage(
        "Microsoft.Design",
        "CA1063:ImplementIDisposableCorrectly")]
    public abstract class MIVONEXProcessTimerAbstract<TActivityConfig> : ActivityConfigLoader<TActivityConfig>, ISTGProcessTimer
        where TActivityConfig : ActivityConfigBase<TActivityConfig>, new()
    {
        #region ISTGProcessTimer Members

        /// <summary>
        /// Performs an action in the system on an specific period.
        /// </summary>
        /// <param name="processLayer">An interface for accesing the platform process features.</param>
        /// <param name="configurationLayer">An interface for assessing all configurations and activities in the platform.</param>
        public abstract void Process(ISTGProcess processLayer, ISTGConfiguration configurationLayer);

        #endregion
    }
}
