namespace MIVONEX.RT.API.Activity
{
    using System.IO;
    using MIVONEX.Common.DTO;
    using MIVONEX.Common.Interfaces.Activities;
    using MIVONEX.RT.API.Document;

    /// <summary>
    /// An event-driven activity that turns an incoming event stream into a document.
    /// </summary>
    public interface ISTGEventDrivenInitializerActivity : ISTGEventDrivenActivity
    {
        /// <summary>
        /// Processes the work item and the event stream to generate a document.
        /// </summary>
        /// <param name="workItem">The work item processed by this event.</param>
        /// <param name="eventStream">The event stream that triggered the process.</param>
        /// <returns>The document for the process.</returns>
        MIVONEXDocument Process(DtoWorkItemData workItem, Stream eventStream);
    }
}
