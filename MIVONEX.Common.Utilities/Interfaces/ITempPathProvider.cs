using System.IO;

namespace MIVONEX.Common.Utilities.Interfaces
{
    /// <summary>
    /// Temporary files and folders of this process.
    /// </summary>
    public interface ITempPathProvider
    {
        string GetTempPath();
        Stream CreateSelfDestroyingFileHandle();
        void Cleanup();
    }
}
