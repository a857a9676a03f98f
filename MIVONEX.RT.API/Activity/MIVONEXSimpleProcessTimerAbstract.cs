namespace MIVONEX.RT.API.Activity
{
    using System.Diagnostics.CodeAnalysis;
    using MIVONEX.Common.DTO;
    using MIVONEX.Common.Utilities;
    using MIVONEX.Common.Utilities.Activities;
    using MIVONEX.RT.API.Interfaces;

    /// <summary>
    /// The base class for inheriting <see cref="ISTGProcessTimer"/>
    /// with the default serializable dictionary configuration
    /// of MIVONEX.Common.DTO.SerializableDictionary of string and string.
    /// </summary>
    [SuppressMessage(
        "Microsoft.Design", 
        "CA1063:ImplementIDisposableCorrectly")]
    public abstract class MIVONEXSimpleProcessTimerAbstract : ActivityConfigLoader<SerializableDictionary<string, string>>, ISTGProcessTimer
    {
        #region ISTGProcessTimer Members

        /// <summary>
        /// Performs an action in the system on an specific period.
        /// </summary>
        /// <param name="processLayer">ProcessLayer (<see cref="ISTGProcess"/>).</param>
        /// <param name="configurationLayer">ConfigurationLayer (<see cref="ISTGConfiguration"/>).</param>
        public abstract void Process(ISTGProcess processLayer, ISTGConfiguration configurationLayer);

        #endregion
    }
}
