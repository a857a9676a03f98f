namespace MIVONEX.RT.API.Activity
{
    using MIVONEX.Common.Interfaces.Activities;
    using MIVONEX.RT.API.Interfaces;

    /// <summary>
    /// An activity the platform runs on a specific period.
    /// </summary>
    public interface ISTGProcessTimer : ISTGActivity
    {
        /// <summary>
        /// Performs an action in the system.
        /// </summary>
        /// <param name="processLayer">The process layer.</param>
        /// <param name="configurationLayer">The configuration layer.</param>
        void Process(ISTGProcess processLayer, ISTGConfiguration configurationLayer);
    }
}
