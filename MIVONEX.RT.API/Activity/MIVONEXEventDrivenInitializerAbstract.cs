namespace MIVONEX.RT.API.Activity
{
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using MIVONEX.Common.DTO;
    using MIVONEX.Common.Utilities;
    using MIVONEX.Common.Utilities.Activities;
    using MIVONEX.RT.API.Document;

    /// <summary>
    /// The base class for inheriting <see cref="ISTGEventDrivenInitializerActivity"/>.
    /// </summary>
    /// <typeparam name="TActivityConfig">the type of the configuration object</typeparam>
    [SuppressMessage(
    "Microsoft.Design",
    "CA1063:ImplementIDisposableCorrectly")]
    public abstract class MIVONEXEventDrivenInitializerAbstract<TActivityConfig> : ActivityConfigLoader<TActivityConfig>, ISTGEventDrivenInitializerActivity
        where TActivityConfig : ActivityConfigBase<TActivityConfig>, new()
    {
        #region ISTGEventDrivenInitializerActivity Members

        /// <summary>
        /// Gets the stream for an initializer document definition.
        /// </summary>
        /// <returns>
        /// The initializer document definition as a stream to be consumed.
        /// </returns>
        public abstract Stream GenerateStreamDefinition();

        /// <summary>
        /// Processes the specified work item and the event stream to generate a <see cref="MIVONEXDocument"/>
        /// </summary>
        /// <param name="workItem">
        /// The work item that is being processed by this event.
        /// Instantiate a new work item to be processed by the process.
        /// </param>
        /// <param name="eventStream">
        /// The event stream that triggered the process into fire.
        /// It contains taxonomy that can be added to the initializer document.
        /// </param>
        /// <returns>
        /// The document that will be send to the dispatch registration process.
        /// </returns>
        public abstract MIVONEXDocument Process(DtoWorkItemData workItem, Stream eventStream);

        #endregion
    }
}
