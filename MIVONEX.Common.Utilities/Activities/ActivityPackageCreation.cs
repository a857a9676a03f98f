/*
 * Collects activity folders and writes them, with a JSON description of the package, into an
 * in-memory zip archive. The constructor creates the package metadata with a new ID.
 * AddPackagePart records each activity in that metadata and remembers its folder and package type.
 * CreatePackage then writes the metadata entry first, followed by each part's files under the
 * folder given by ActivityPackageConventions. Parts must be added before CreatePackage, which
 * reads them at call time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Linq;

using Newtonsoft.Json;

using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Utilities.Activities
{
    public class ActivityPackageCreation
    {
        public const string MetaDataFilename = "MetaData.json";
        private readonly DtoActivityPackageMetaData _packageDefinition;
        /// <summary>
        /// Parts are kept in insertion order and may repeat an activity, for example once as
        /// configuration and once as help.
        /// </summary>
        private readonly List<PackagePart> _packageParts = new List<PackagePart>();
        private class PackagePart
        {
            public PackagePart(string name, DtoPackageType packageType, string directoryPath)
            {
                ActivityName = name;
                PackageType = packageType;
                DirectoryFullPath = directoryPath;
            }
            public string ActivityName { get; }
            public DtoPackageType PackageType { get; }
            public string DirectoryFullPath { get; }
        }

        public ActivityPackageCreation(string name, DtoPackageType packageType)
        {
            _packageDefinition = new DtoActivityPackageMetaData();
            _packageDefinition.PackageId = Guid.NewGuid();
            _packageDefinition.Name = name;
            _packageDefinition.Activities = new List<DtoPackageActivity>();
            _packageDefinition.PackageType = packageType;
        }

        public void AddPackagePart(DtoPackageActivity activity, string directoryPath, DtoPackageType packageType)
        {
            if (packageType != DtoPackageType.zipPackage && packageType != DtoPackageType.activityConfig && packageType != DtoPackageType.activityHelp)
            {
                throw new ArgumentException("packageType must be either " + DtoPackageType.activityHelp + " or " + DtoPackageType.activityConfig + " or " + DtoPackageType.zipPackage + "; other packages aren't yet supported :(.", "packageType");
            }

            if (!Directory.Exists(directoryPath))
            {
                throw new ArgumentException("Directory must exist: '" + directoryPath + "'", "directoryPath");
            }

            // Each activity name appears once in the metadata, while every call still adds a part.
            if (_packageDefinition.Activities.All(x => x.Name != activity.Name))
            {
                _packageDefinition.Activities.Add(activity);
            }

            _packageParts.Add(new PackagePart(activity.Name, packageType, directoryPath));
        }

        public string GetDefaultPackageFilename()
        {
            ActivityPackageConventions conventions = ActivityPackageConventions.For(_packageDefinition.PackageType);
            // The N format prints the GUID as 32 hex digits without hyphens; a config package's
            // name is those digits followed by '_cfg.stgpack'. The suffix follows the package's
            // own type, not the types of its parts.
            return string.Format("{0:N}{1}.stgpack", _packageDefinition.PackageId, conventions.FilenameSuffix);
        }

        [
            SuppressMessage ("Microsoft.Reliability", "CA2000:Dispose objects before losing scope",
                             Justification = "It's properly documented that the caller has to take care of the stream.")
        ]
        public Stream CreatePackage()
        {
            // The caller owns and must dispose the returned stream.
            MemoryStream stream = new MemoryStream();

            //add activities
            using (ZipArchive zipFile = new ZipArchive(stream, ZipArchiveMode.Create, true))
            {
                // Written first, so MetaData.json precedes all activity files in the archive.
                using (StreamWriter writer = new StreamWriter(zipFile.CreateEntry(MetaDataFilename).Open()))
                {
                    writer.Write(JsonConvert.SerializeObject(_packageDefinition));
                }

                foreach (var packagePart in _packageParts)
                {
                    AddFilesToZip(packagePart, zipFile);
                }
            }

            // Rewinds after the archive is disposed, which writes the zip directory while
            // leaveOpen keeps the memory stream open.
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Returns the live metadata object, so later AddPackagePart calls show up in it.
        /// </summary>
        public DtoActivityPackageMetaData GetMetaData()
        {
            return _packageDefinition;
        }


        private static void AddFilesToZip(PackagePart packagePart, ZipArchive zipFile)
        {
            var conventions = ActivityPackageConventions.For(packagePart.PackageType);

            //Let us add the folder as an entry, so that the activity will be delivered to correct behind-the-scenes folder
            string zipFolderPath = conventions.GetActivityFolderPath(packagePart.ActivityName);
            // The explicit folder entry exists even when the directory contains no files.
            zipFile.CreateEntry(zipFolderPath);

            //now, add the files itself.
            foreach (string file in Directory.GetFiles(packagePart.DirectoryFullPath, "*.*", SearchOption.AllDirectories))
            {
                // An entry name is the folder path plus the file's path relative to the part
                // directory. Directory 'C:\act' and file 'C:\act\sub\a.dll' give
                // '_Base/MyAct/sub\a.dll', keeping backslashes in the relative part.
                string entryName = string.Format("{0}{1}", zipFolderPath, file.Replace(packagePart.DirectoryFullPath, "").TrimStart(new char[] { '\\' }));
                zipFile.CreateEntryFromFile(file, entryName);
            }
        }
    }
}
