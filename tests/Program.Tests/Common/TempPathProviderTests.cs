/*
 * Exercises TempPathProvider. A provider on an absolute folder creates subfolders and files inside
 * it, hands out file handles that delete their file on dispose, and removes the whole folder on
 * Cleanup. The process-wide provider keeps one folder for the process and refuses a new
 * subdirectory once that folder is fixed.
 */
using System;
using System.IO;
using MIVONEX.Common.Utilities;
using Xunit;

namespace Program.Tests.Common
{
    public class TempPathProviderTests
    {
        [Fact]
        public void FoldersAndFilesAreCreatedInsideAndCleanedUp()
        {
            // A new GUID-named folder under the system temp path keeps test runs from sharing or
            // deleting each other's files.
            var provider = TempPathProvider.InitializeProviderOnAbsolutePath(Path.Combine(Path.GetTempPath(), "tmptest_" + Guid.NewGuid().ToString("N")));
            var root = provider.GetTempPath();
            Assert.StartsWith(Path.Combine(root, "work_"), provider.CreateTempPath("work"));
            var file = provider.GetTempFileName("doc");
            Assert.StartsWith(Path.Combine(root, "doc"), file);
            Assert.True(File.Exists(file));

            string name;
            // The file exists only while the stream is open; disposing the stream deletes it.
            using (var stream = (FileStream)provider.CreateSelfDestroyingFileHandle())
            {
                name = stream.Name;
                Assert.True(File.Exists(name));
            }
            Assert.False(File.Exists(name));

            provider.Cleanup();
            Assert.False(Directory.Exists(root));
        }

        [Fact]
        public void ProcessTempFolderIsFixedOncePerProcess()
        {
            var path = TempPathProvider.InitializeProvider().GetTempPath();
            Assert.Equal(path, TempPathProvider.InitializeProvider().GetTempPath());
            Assert.StartsWith(Path.Combine(Path.GetTempPath(), "MIVONEX"), path);
            // The process folder is already fixed by the calls above, so SetSubDir throws.
            Assert.Throws<InvalidOperationException>(() => TempPathProvider.SetSubDir("other"));
        }
    }
}
