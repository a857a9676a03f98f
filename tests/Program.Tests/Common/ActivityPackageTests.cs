/*
 * Tests package building. Each test gets its own temporary folder, which Dispose deletes. The
 * tests check the zip layout: MetaData.json comes first, and each part follows in a folder named
 * after its activity, under _Base for the zip part and _Help for the help part. They also check
 * the default file names, the rejection of a wrong part type or a missing folder, and the package
 * hash built from the activity fields plus an appended string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using MIVONEX.Common.DTO;
using MIVONEX.Common.Utilities;
using MIVONEX.Common.Utilities.Activities;
using MIVONEX.Common.Utilities.Package;
using Newtonsoft.Json;
using Xunit;

namespace Program.Tests.Common
{
    public class ActivityPackageTests : IDisposable
    {
        /// <summary>
        /// The hash test rebuilds its expectation from this Guid, so a fresh value on every run
        /// still yields a matching result.
        /// </summary>
        private static readonly Guid TypeGuid = Guid.NewGuid();
        private static readonly DtoPackageActivity Reader = new DtoPackageActivity { Name = "Reader", FileName = "Reader.dll", ActivityTypeGuid = TypeGuid, Version = "1.0" };
        /// <summary>
        /// xUnit creates a new class instance per test, so every test writes into its own folder.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "pkgtest_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            FileSystemOperations.DeleteDirectoryWithoutThrowing(_root);
        }

        /// <summary>
        /// Folder("Reader.dll") makes _root/Reader.dll holding a file Reader.dll whose text is its
        /// own name.
        /// </summary>
        private string Folder(string file)
        {
            var dir = Path.Combine(_root, file);
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, file), file);
            // with the trailing separator the entry names do not depend on the OS separator
            return dir + Path.DirectorySeparatorChar;
        }

        [Fact]
        public void PackageHoldsMetaDataAndOneFolderPerPart()
        {
            var creation = new ActivityPackageCreation("Readers", DtoPackageType.zipPackage);
            creation.AddPackagePart(Reader, Folder("Reader.dll"), DtoPackageType.zipPackage);
            creation.AddPackagePart(Reader, Folder("help.html"), DtoPackageType.activityHelp);

            using (var zip = new ZipArchive(creation.CreatePackage()))
            {
                // The folders are named after Reader.Name, not after the source folders, so both
                // parts land under "Reader".
                Assert.Equal(new[] { "MetaData.json", "_Base/Reader/", "_Base/Reader/Reader.dll", "_Help/Reader/", "_Help/Reader/help.html" }, zip.Entries.Select(e => e.FullName));
                var meta = JsonConvert.DeserializeObject<DtoActivityPackageMetaData>(new StreamReader(zip.Entries[0].Open()).ReadToEnd());
                Assert.Equal(TypeGuid, meta.Activities.Single().ActivityTypeGuid);
            }
            // "N" formatting gives the package id as 32 hex digits without dashes, and that id
            // names the default file.
            Assert.Equal(creation.GetMetaData().PackageId.ToString("N") + ".stgpack", creation.GetDefaultPackageFilename());
            Assert.EndsWith("_cfg.stgpack", new ActivityPackageCreation("x", DtoPackageType.activityConfig).GetDefaultPackageFilename());
        }

        [Fact]
        public void OtherPartTypesAndMissingFoldersAreRejected()
        {
            var creation = new ActivityPackageCreation("x", DtoPackageType.zipPackage);
            // msi is not a part type this package accepts, so the error names packageType.
            Assert.Equal("packageType", Assert.Throws<ArgumentException>(() => creation.AddPackagePart(Reader, Folder("a"), DtoPackageType.msi)).ParamName);
            // Folder("a") + "b" points to a directory that was never created, so the error names
            // directoryPath.
            Assert.Equal("directoryPath", Assert.Throws<ArgumentException>(() => creation.AddPackagePart(Reader, Folder("a") + "b", DtoPackageType.zipPackage)).ParamName);
        }

        [Fact]
        public void PackageHashIsSha1OfActivitiesAndAppender()
        {
            var meta = new DtoActivityPackageMetaData { Activities = new List<DtoPackageActivity> { Reader } };
            // For the single activity the hashed text is FileName, then TypeGuid in its default
            // string form, then Version, then the appender, e.g. "Reader.dll" + guid + "1.0" +
            // "env". The SHA-1 hex digits are compared without regard to case.
            var expected = BitConverter.ToString(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes("Reader.dll" + TypeGuid + "1.0env"))).Replace("-", "");
            Assert.Equal(expected, PackageUtils.CalculatePackageHash(meta, "env"), ignoreCase: true);
            // An activity with no ActivityTypeGuid set makes hashing fail, here called without an
            // appender.
            meta.Activities.Add(new DtoPackageActivity { Name = "NoGuid" });
            Assert.Throws<ArgumentException>(() => PackageUtils.CalculatePackageHash(meta));
        }
    }
}
