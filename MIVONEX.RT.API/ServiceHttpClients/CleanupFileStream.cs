using System.IO;

namespace MIVONEX.RT.API.ServiceHttpClients
{
    /// <summary>
    /// A file stream over a temporary file that deletes the file when it is disposed.
    /// </summary>
    internal class CleanupFileStream : FileStream
    {
        public CleanupFileStream(string path, FileMode mode)
            : base(path, mode)
        {
        }

        protected override void Dispose(bool disposing)
        {
            // The base dispose closes the handle first; an open file could not be deleted.
            // File.Delete does not throw for a file that is already gone, so a second Dispose
            // passes.
            base.Dispose(disposing);
            File.Delete(Name);
        }
    }
}
