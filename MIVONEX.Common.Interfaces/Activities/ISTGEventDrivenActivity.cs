using System;
using System.IO;

namespace MIVONEX.Common.Interfaces.Activities
{
    /// <summary>
    /// IDisposable is already inherited through ISTGActivity, so listing it again changes nothing.
    /// </summary>
    public interface ISTGEventDrivenActivity : ISTGActivity, IDisposable
    {
        Stream GenerateStreamDefinition(); //Returns a serialized activity with type = IDocument
    }
}
