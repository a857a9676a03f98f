/*
 * Builds and reads ZIP archives in memory. The Zip overloads for file paths and byte arrays wrap
 * each input as a stream and pass it to the stream overload. That overload writes one entry per
 * pair into a MemoryStream, which it leaves open and rewinds for the caller. The
 * SkillDocumentWithFiles overload walks the document tree recursively, writing an optional
 * metadata.json and the files of each document into nested numbered folders. The UnZip methods
 * read entries into name and byte-array pairs; the one-argument form also flattens folder paths
 * and appends an extension guessed from content.
 */
namespace Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Infrastructure
{
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;

    using Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Enums;
    using Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Extensions;
    using Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Model;

    using Newtonsoft.Json;

    public class Archivator
    {
        public static Stream Zip(
            IEnumerable<KeyValuePair<string, string>> source,
            DocumentLevel documentLevel = DocumentLevel.RootAndChildren)
        {
            // The opened file streams are collected here so the finally block can dispose every
            // one that was opened, even if a later File.OpenRead throws. Disposing them after the
            // call works because the stream overload has already copied all content into its own
            // MemoryStream.
            IList<KeyValuePair<string, Stream>> listForArchieving = new List<KeyValuePair<string, Stream>>();
            try
            {
                foreach (var keyValuePair in source)
                {
                    listForArchieving.Add(new KeyValuePair<string, Stream>(keyValuePair.Key, File.OpenRead(keyValuePair.Value)));
                }

                return Zip(listForArchieving, documentLevel);
            }
            finally
            {
                foreach (var pair in listForArchieving)
                {
                    pair.Value.Dispose();
                }
            }
        }

        public static Stream Zip(
            IEnumerable<KeyValuePair<string, byte[]>> source,
            DocumentLevel documentLevel = DocumentLevel.RootAndChildren)
        {
            IList<KeyValuePair<string, Stream>> listForArchieving = new List<KeyValuePair<string, Stream>>();
            foreach (var keyValuePair in source)
            {
                listForArchieving.Add(new KeyValuePair<string, Stream>(keyValuePair.Key, new MemoryStream(keyValuePair.Value)));
            }

            return Zip(listForArchieving, documentLevel);
        }

        public static Stream Zip(
            IEnumerable<KeyValuePair<string, Stream>> source,
            DocumentLevel documentLevel = DocumentLevel.RootAndChildren)
        {
            var memoryStream = new MemoryStream();
            // leaveOpen is true so that disposing the archive, which writes the ZIP central
            // directory, does not close memoryStream. The archive must be disposed before the
            // stream is rewound and returned, or the result would be an incomplete ZIP.
            using (var archive = new ZipArchive(memoryStream, ZipArchiveMode.Create, true))
            {
                var childIndex = 0;
                foreach (var pair in source)
                {
                    ZipArchiveEntry zip;
                    // Root keeps the key as the entry name, with a null key becoming an empty
                    // name. The other two levels put each entry in its own 1-based folder, so keys
                    // "a.pdf" and "a.pdf" become "1/a.pdf" and "2/a.pdf" and do not collide.
                    switch (documentLevel)
                    {
                        case DocumentLevel.Root:
                            zip = archive.CreateEntry(pair.Key ?? "");
                            break;

                        case DocumentLevel.RootAndChildren:
                        case DocumentLevel.Children:
                            zip = archive.CreateEntry(string.Format("{0}/{1}", ++childIndex, pair.Key));
                            break;

                        default:
                            throw new VantageApiClientExceptions($"Unknown Document Lalvel: {documentLevel}");
                    }

                    using (var entryStream = zip.Open())
                    {
                        // CopyTo reads from the input's current position, so a stream already read
                        // to its end produces an empty entry.
                        pair.Value.CopyTo(entryStream);
                    }
                }
            }

            // Rewinds the stream so the caller reads the archive from its first byte.
            memoryStream.Position = 0;
            return memoryStream;
        }

        /// <summary>
        /// Writes each key unchanged as the entry name, with no numbered folders. This matches the
        /// Root case of Zip, except that a null key is not replaced with an empty name.
        /// </summary>
        public static Stream Zip1(IEnumerable<KeyValuePair<string, Stream>> files)
        {
            var memoryStream = new MemoryStream();
            using (var archive = new ZipArchive(memoryStream, ZipArchiveMode.Create, true))
            {
                foreach (var pair in files)
                {
                    var zip = archive.CreateEntry(pair.Key);
                    using (var entryStream = zip.Open())
                    {
                        pair.Value.CopyTo(entryStream);
                    }
                }
            }

            memoryStream.Position = 0;
            return memoryStream;
        }

        public static IEnumerable<KeyValuePair<string, byte[]>> UnZip(Stream source)
        {
            IList<KeyValuePair<string, byte[]>> resultUnzippedFiles = new List<KeyValuePair<string, byte[]>>();

            // No leaveOpen argument is passed, so disposing the archive here also disposes the
            // source stream.
            using (var archive = new ZipArchive(source, ZipArchiveMode.Read))
            {
                // loops through archive
                foreach (var entry in archive.Entries)
                {
                    // skip entry if entry name looks like folder path for multiple files in single archive
                    if (entry.FullName.Last().Equals('/'))
                    {
                        continue;
                    }

                    // Flattens folder paths into the name, so "1/a.pdf" becomes "1_a.pdf". Entries
                    // that Zip placed in numbered folders therefore stay distinct.
                    var name = entry.FullName.Replace('/', '_');
                    var entryMemoryStream = new MemoryStream();
                    entry.Open().CopyTo(entryMemoryStream);
                    var entryBytes = entryMemoryStream.ToByteArray();

                    // When the flattened name has no extension, FileTypeHelper derives one from
                    // the entry's bytes and it is appended to the name.
                    if (!FileTypeHelper.ContainFileExtension(name))
                    {
                        name += FileTypeHelper.GetExtensionByContent(entryBytes);
                    }

                    resultUnzippedFiles.Add(new KeyValuePair<string, byte[]>(name, entryBytes));
                }
            }

            return resultUnzippedFiles;
        }

        /// <summary>
        /// Unlike the one-argument form, this keeps each FullName unchanged and does not skip
        /// folder entries or add extensions. leaveOpen decides whether the source survives disposal
        /// of the archive.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, byte[]>> UnZip(Stream source, bool leaveOpen)
        {
            IList<KeyValuePair<string, byte[]>> resultUnzippedFiles = new List<KeyValuePair<string, byte[]>>();

            using (var archive = new ZipArchive(source, ZipArchiveMode.Read, leaveOpen))
            {
                // loops through archive
                foreach (var entry in archive.Entries)
                {
                    using (var entryMemoryStream = new MemoryStream())
                    {
                        entry.Open().CopyTo(entryMemoryStream);
                        resultUnzippedFiles.Add(
                            new KeyValuePair<string, byte[]>(entry.FullName, entryMemoryStream.ToByteArray()));
                    }
                }
            }

            return resultUnzippedFiles;
        }

        public static Stream Zip(SkillDocumentWithFiles document)
        {
            var memoryStream = new MemoryStream();
            // The resolver leaves the listed properties out of every metadata.json. ChildDocuments
            // is excluded because each child is written separately with its own metadata in its
            // own subfolder.
            var jsonResolver = new PropertyIgnoreSerializerContractResolver();

            jsonResolver.AddPropertyToIgnore(typeof(SkillDocument), "Extensions");
            jsonResolver.AddPropertyToIgnore(typeof(SkillDocument), "ID");
            jsonResolver.AddPropertyToIgnore(typeof(DocumentDefinition), "ProcessID");
            jsonResolver.AddPropertyToIgnore(typeof(SkillDocument), "ChildDocuments");
            jsonResolver.AddPropertyToIgnore(typeof(IndexField), "Type");
            using (var archive = new ZipArchive(memoryStream, ZipArchiveMode.Create, true))
            {
                // The root starts at level 0, so its metadata and files go at the archive root
                // rather than in a numbered folder.
                AddFilesToZip(document, archive, 0, 0, jsonResolver);
            }

            memoryStream.Position = 0;
            return memoryStream;
        }

        private static void AddMetadata(
            SkillDocument document,
            ZipArchive archive,
            string folderName,
            PropertyIgnoreSerializerContractResolver jsonResolver)
        {
            // A document with no custom values, name, type, index fields or tables gets no
            // metadata.json entry at all.
            if (document.CustomValues.Count == 0 && string.IsNullOrEmpty(document.DocumentName)
                && string.IsNullOrEmpty(document.DocumentType) && document.IndexFields.Count == 0
                && document.Tables.Count() == 0)
            {
                return;
            }

            // folderName is either empty or ends with '/'. This gives "metadata.json" for the root
            // and, for example, "1.0/metadata.json" for its first child.
            var zipName = folderName + "metadata.json";
            using (var entryStream = archive.CreateEntry(zipName).Open())
            using (var sw = new StreamWriter(entryStream))
            using (var jsonTextWriter = new JsonTextWriter(sw))
            {
                var serializer = new JsonSerializer { ContractResolver = jsonResolver };
                serializer.Serialize(jsonTextWriter, document);
                // Pushes buffered JSON into the entry stream before the using blocks close it.
                jsonTextWriter.Flush();
            }
        }

        private static void AddFilesToZip(
            SkillDocument document,
            ZipArchive archive,
            int level,
            int entryIndex,
            PropertyIgnoreSerializerContractResolver jsonResolver,
            string parentFolderName = "")
        {
            // level is the depth and entryIndex is the zero-based position among siblings. Under
            // these rules the root uses "", its first child "1.0/", and that child's second child
            // "1.0/2.1/".
            var entryFolderName = level == 0 ? "" : $"{parentFolderName}{level}.{entryIndex}/";

            AddMetadata(document, archive, entryFolderName, jsonResolver);
            var documentWithFiles = document as SkillDocumentWithFiles;
            if (documentWithFiles?.Files != null)
            {
                // write the entry files
                foreach (var newFile in documentWithFiles.Files)
                {
                    // Skips null streams and unnamed files. It also skips a file named
                    // metadata.json in any letter case, so it cannot clash with the generated
                    // metadata entry in the same folder.
                    if (newFile.Value == null || string.IsNullOrEmpty(newFile.Key)
                        || string.Compare(newFile.Key, "metadata.json", true) == 0)
                    {
                        continue;
                    }

                    var fileName = entryFolderName + newFile.Key;
                    using (var entryStream = archive.CreateEntry(fileName).Open())
                    {
                        newFile.Value.CopyTo(entryStream);
                    }
                }
            }

            var locEntryIndex = 0;
            ++level;
            // Distinct uses the child documents' own equality, and the tree is rejected if any two
            // children compare equal. The check runs after this document's own metadata and files
            // have already been added to the archive.
            if (
                document.ChildDocuments.Distinct().Count()
                != document.ChildDocuments.Count)
            {
                throw new VantageApiClientExceptions(
                    "Found documents' duplicates with the same document name in the collection of child documents");
            }

            // Each child receives its sibling index and this document's folder as its parent path,
            // so child folders nest inside it.
            foreach (var childDoc in document.ChildDocuments)
            {
                AddFilesToZip(childDoc, archive, level, locEntryIndex, jsonResolver, entryFolderName);
                ++locEntryIndex;
            }
        }
    }
}
