namespace MIVONEX.RT.API.Activity
{
    using MIVONEX.Common.Interfaces.Activities;
    using MIVONEX.RT.API.Interfaces;

    /// <summary>
    /// A system agent activity, run by the platform with its service account.
    /// </summary>
    public interface ISTGSystemAgentActivity : ISTGActivity
    {
        /// <summary>
        /// Performs the work of the system agent activity.
        /// </summary>
        /// <param name="processLayer">The process layer.</param>
        /// <param name="configurationLayer">The configuration layer.</param>
        void Process(ISTGProcess processLayer, ISTGConfiguration configurationLayer);
    }
}
