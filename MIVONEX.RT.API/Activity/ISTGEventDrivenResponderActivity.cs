namespace MIVONEX.RT.API.Activity
{
    using System.IO;
    using MIVONEX.Common.DTO;
    using MIVONEX.Common.Interfaces.Activities;
    using MIVONEX.RT.API.Document;

    /// <summary>
    /// An event-driven activity that answers with a stream generated from a document.
    /// </summary>
    public interface ISTGEventDrivenResponderActivity : ISTGEventDrivenActivity
    {
        /// <summary>
        /// Processes the work item and document to generate the response stream.
        /// </summary>
        /// <param name="workItem">The parent work item.</param>
        /// <param name="document">The initializer document.</param>
        /// <returns>The response stream.</returns>
        Stream Process(DtoWorkItemData workItem, MIVONEXDocument document);
    }
}
