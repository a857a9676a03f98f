using System.IO;

namespace MIVONEX.Common.Utilities
{
    public static class FileSystemOperations
    {
        /// <summary>
        /// Deletes a directory with all its content; a failure is ignored.
        /// </summary>
        public static void DeleteDirectoryWithoutThrowing(string path)
        {
            // Only IOException and UnauthorizedAccessException are swallowed. A null or missing
            // path does nothing.
            try
            {
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
            }
            catch (IOException)
            {
            }
            catch (System.UnauthorizedAccessException)
            {
            }
        }
    }
}
