namespace MIVONEX.RT.API.Activity
{
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using MIVONEX.Common.DTO;
    using MIVONEX.Common.Utilities;
    using MIVONEX.Common.Utilities.Activities;
    using MIVONEX.RT.API.Document;

    /// <summary>
    /// The base class for inheriting an <see cref="ISTGEventDrivenResponderActivity"/>
    /// </summary>
    /// <typeparam name="TActivityConfig">the type of the configuration object</typeparam>
    [SuppressMessage(
    "Microsoft.Design",
    "CA1063:ImplementIDisposableCorrectly")]
    public abstract class MIVONEXEventDrivenResponderAbstract<TActivityConfig> : ActivityConfigLoader<TActivityConfig>, ISTGEventDrivenResponderActivity
        where TActivityConfig : ActivityConfigBase<TActivityConfig>, new()
    {
        #region ISTGEventDrivenResponderActivity Members

        /// <summary>
        /// Gets the stream for a responder document definition.
        /// </summary>
        /// <returns>
        /// The responder document definition as a stream to be consumed.
        /// </returns>
        public abstract Stream GenerateStreamDefinition();

        /// <summary>
        /// Processes the specified work item and document to generate a stream of elements with no root element.
        /// </summary>
        /// <param name="workItem">
        /// The parent work item that is being processed by the process.
        /// It can be null if the initializer activity doesn't contain external activities.
        /// </param>
        /// <param name="document">
        /// The initializer document gathered by the initializer activity.
        /// </param>
        /// <returns>
        /// A stream with the response. This response might be a subset of the initializer document.
        /// </returns>
        public abstract Stream Process(DtoWorkItemData workItem, MIVONEXDocument document);

        #endregion
    }
}
