/*
 * Saves and loads media property values as raw streams through an IStreamProvider instead of as
 * XML. Saving registers the object as a stream under the given path and returns that path; reading
 * asks the provider for a read stream at that path. The flag properties are plain settable values
 * filled in from outside.
 */
using MIVONEX.Common.DTO.Document;
using System;
using System.Windows;
using System.IO;
using System.Xml;

namespace MIVONEX.RT.API.Document.Model
{
    internal class MediaStorageValueConverter : IStorageValueConverter
    {
        public IModelObjectSerializer Serializer { get; set; }

        public string PropertyIdentifer { get; set; }

        public bool IsBinary { get; set; }

        public bool IsDelayed { get; set; }

        public bool IsExternal { get; set; }

        public bool SkipEmptyList { get; set; }

        public string SaveToStorage(object obj, string path, IStreamProvider streamProvider, bool dontGenerateGuidButOverwrite)
        {
            if (streamProvider == null)
            {
                throw new ArgumentNullException("streamProvider");
            }
            streamProvider.AddStream(path, obj as Stream);
            return path;
        }

        public object ReadFromStorage(string path, IStreamProvider streamProvider)
        {
            if (streamProvider == null)
            {
                throw new ArgumentNullException("streamProvider");
            }
            // While the provider's transactional settings include the Save flag, the read goes to
            // a binary variant of the path; for example, "media/x" becomes "media/x#isBinary".
            path = streamProvider.TransactionalSettings.HasFlag(TransactionalFlags.Save) ? String.Format("{0}#isBinary", path) : path;

            return streamProvider.GetReadStream(path, null, null);
        }

        public string SaveToXmlWriter(object obj, XmlWriter writer)
        {
            // This converter has no XML form, so both XML methods throw NotSupportedException.
            throw new NotSupportedException();
        }

        public object ReadFromXmlReader(XmlReader reader)
        {
            throw new NotSupportedException();
        }

        public int VersionIntroduced => 0;
    }
}
