/*
 * Serializable event data for one action on a document: the document id, the action and its text,
 * a TimeSpan time, and the work item and activity instance ids involved.
 */
using MIVONEX.Common.Interfaces;
using MIVONEX.Common.Utilities;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;

[assembly: CLSCompliant(false)]

namespace MIVONEX.RT.API.Interfaces
{
    [Serializable]
    internal class DocumentEventArgs:EventArgs
    {
        public Guid DocumentID { get; set; }
        public TimeSpan ActionTime { get; set; }
        public DocumentAction Action { get; set; }
        public String ActionText { get; set; }
        public int WorkItemID { get; set; }
        public int ActivityInstanceID{get;set;}
    }
}
