using System.IO;

namespace MIVONEX.Common.Utilities.Interfaces
{
    /// <summary>
    /// Temporary files and folders of this process.
    /// </summary>
    public interface ITempPathProvider
    {
        string GetTempPath();
        string GetRandomTempPath(string filenameBase = "tmp");
        string CreateTempPath(string basename);
        Stream CreateSelfDestroyingFileHandle();
        string GetTempFileName(string filenameBase = "tmp");
        void Cleanup();
    }
}
