using Newtonsoft.Json;
using MIVONEX.Common.Utilities.Interfaces;
using MIVONEX.OEM;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace MIVONEX.Common.Utilities
{
    /// <summary>
    /// Version of the solution for providing temporary paths. Doesn't load from config
    /// for the sake of risk reduction. If this component absolutely must have configurability
    /// then it would probably be better to witch to sl.Config - but it's slow to initialize.
    /// </summary>
    public class TempPathProvider : ITempPathProvider
    {
        private const string InUseFilename = "___inUseByProcessId_";

        private readonly string _applicationTempPath; // windows temporary directory
        /// <summary>
        /// These fields are static, so every provider in the AppDomain shares one subdirectory and
        /// one OEM name.
        /// </summary>
        private static string _tempPathSubDirectory; // subdirectory specific to this service instance
        private static string _oemName;
        private static FileStream _serviceInUseFile; // A filehandle to tell if this instance is in use meaning we should not delete its files.
        internal static void SetSubDirPrefix(string prefix)
        {
            // Unlike SetSubDir, this overwrites any earlier value. ':' and '.' from the round-trip
            // timestamp are replaced because ':' is not allowed in Windows file names.
            _tempPathSubDirectory = prefix + "_" + DateTime.UtcNow.ToString("O").Replace(':', '_').Replace('.', '_');
        }

        internal static void SetSubDir(string subdirectoryName)
        {
            // The value auto-created by GetSubdirectory also counts here, so this must run before
            // the first InitializeProvider call.
            if (_tempPathSubDirectory != null)
            {
                throw new InvalidOperationException("The subdirectory can only be set once per AppDomain");
            }
            _tempPathSubDirectory = subdirectoryName;
        }

        internal static string GetCurrentSubDirectory()
        {
            if (_tempPathSubDirectory == null)
            {
                throw new InvalidOperationException("The subdirectory isn't set yet - perhaps you forgot to set it up yet?");
            }
            return _tempPathSubDirectory;
        }

        /// <summary>
        /// The handle is held with FileShare.None and DeleteOnClose. The marker exists only while
        /// the handle is open and is deleted when it closes, including when the process ends.
        /// </summary>
        internal static void MarkTempPathAsInUse()
        {
            _serviceInUseFile = new FileStream(
                path: Path.Combine(InitializeProvider().GetTempPath(), InUseFilename + Process.GetCurrentProcess().Id),
                mode: FileMode.Create,
                access: FileAccess.ReadWrite,
                share: FileShare.None,
                bufferSize: 1 << 12, /* was 4096 */
                options: FileOptions.DeleteOnClose);
        }

        internal static void Teardown()
        {
            // The marker is closed first so its file is gone before the directory is deleted. The
            // subdirectory is then reset so the next InitializeProvider starts a fresh one.
            _serviceInUseFile?.Close();
            InitializeProvider().Cleanup();
            _tempPathSubDirectory = null;
        }

        private TempPathProvider(string applicationTempPath)
        {
            this._applicationTempPath = applicationTempPath;
        }

        private void AssertTempPathBaseDirectoryExists()
        {
            if (!Directory.Exists(this._applicationTempPath))
            {
                Directory.CreateDirectory(this._applicationTempPath);
            }
        }

        // Should only be set once before accessing / utilising the file services. It's overwritable
        // to support some testing scenarios.
        public static ITempPathProvider InitializeProvider()
        {
            // Each call returns a new instance and creates the directory if needed. All instances
            // point at the temp path, then the OEM name, then the shared subdirectory.
            return InitializeProviderOnAbsolutePath(Path.Combine(Path.GetTempPath(), GetOemName(), GetSubdirectory()));
        }

        private static string GetSubdirectory()
        {
            if (String.IsNullOrEmpty(_tempPathSubDirectory))
            {
                _tempPathSubDirectory = "svc_" + DateTime.UtcNow.ToString("O").Replace(':', '_').Replace('.', '_');
            }
            return _tempPathSubDirectory;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We don't care if this fails. We just don't want to throw.")]
        private static string GetOemName()
        {
            // A successful lookup, or the DevOEM fallback, is cached. An empty name is not cached
            // and is looked up again next time.
            if (!string.IsNullOrEmpty(_oemName))
            {
                return _oemName;
            }
            try
            {
                _oemName = OEMLoader.LoadCustomOEMInterface().GetOEMName();
            }
            catch
            {
                _oemName = new DevOEM().GetOEMName();
            }
            return _oemName;
        }

        // Used for test... don't use unless you have to
        public static TempPathProvider InitializeProviderOnAbsolutePath(string absolutePath)
        {
            if (!Directory.Exists(absolutePath))
            {
                Directory.CreateDirectory(absolutePath);
            }
            return new TempPathProvider(absolutePath);
        }

        public string GetTempPath()
        {
            return this._applicationTempPath;
        }

        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "ex", Justification = "I want this for debugging cases.")]
        public string GetRandomTempPath(string filenameBase = "tmp")
        {
            // This only returns a name that did not exist at the check and creates nothing. The
            // counter is 1 on the first try, so IOExceptions are retried up to the 30th attempt
            // and rethrown from the 31st on.
            int retries = 0;
            while (retries++ < 100)
            {
                var path = Path.Combine(this.GetTempPath(), filenameBase + Path.GetRandomFileName());

                try
                {
                    if (!File.Exists(path) && !Directory.Exists(path))
                    {
                        return path;
                    }
                }
                catch (IOException)
                {
                    AssertTempPathBaseDirectoryExists();
                    if (retries > 30)
                    {
                        throw;
                    }
                }
            }
            // This is reached only after 100 generated names all existed.
            throw new InvalidOperationException("TempPathProvider has an internal implementation problem. This statement should never be reached!");
        }

        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "ex", Justification = "I want this for debugging cases.")]
        public string CreateTempPath(string basename)
        {
            // Directory.CreateDirectory also creates missing parents, so the base directory need
            // not be checked here.
            int retries = 0;
            while (retries++ < 100)
            {
                try
                {
                    var path = Path.Combine(this.GetTempPath(), basename + "_" + Path.GetRandomFileName());
                    return Directory.CreateDirectory(path).FullName;
                }
                catch (IOException)
                {
                    if (retries > 30)
                    {
                        throw;
                    }
                }
            }
            throw new InvalidOperationException("TempPathProvider has an internal implementation problem. This statement should never be reached!"); 
        }

        public Stream CreateSelfDestroyingFileHandle()
        {
            // The counter starts at 10 and throws only once it is below 0, so 12 failed attempts
            // are made before the IOException propagates. The caller owns the stream, and
            // disposing it deletes the file.
            int retries = 10;
            Stream fileStream;
            while (true)
            {
                try
                {
                    fileStream = File.Create(this.GetRandomTempPath(), 1 << 12 /* was 4096 */, FileOptions.DeleteOnClose);
                    break;
                }
                catch (IOException)
                {
                    AssertTempPathBaseDirectoryExists();
                    if (retries < 0)
                    {
                        throw;
                    }
                    else
                    {
                        retries--;
                    }
                }
            }

            return fileStream;
        }

        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "ex", Justification = "I want this for debug purposes")]
        public string GetTempFileName(string filenameBase = "tmp")
        {
            // The file is created empty with CreateNew, so a name taken after the Exists check
            // fails instead of being overwritten. An existing name still uses up one of the 100
            // attempts. The file stays until it is deleted or Cleanup runs.
            int retries = 0;
            while (retries++ < 100)
            {
                var path = Path.Combine(this.GetTempPath(), filenameBase + Path.GetRandomFileName());

                try
                {
                    FileInfo localFile = new FileInfo(path);
                    if (localFile.Exists)
                    {
                        continue;
                    }
                    new FileStream(path, FileMode.CreateNew).Dispose();
                    return path;
                }
                catch (IOException)
                {
                    AssertTempPathBaseDirectoryExists();
                    if (retries > 30)
                    {
                        throw;
                    }
                }
            }
            throw new InvalidOperationException("TempPathProvider has an internal implementation problem. This statement should never be reached!");
        }

        /// <summary>
        /// This removes the whole directory, including files of every provider sharing it, unless
        /// markers or open handles keep them in place.
        /// </summary>
        public void Cleanup()
        {
            FileSystemOperations.DeleteDirectoryWithoutThrowing(this.GetTempPath());
        }
    }
}
