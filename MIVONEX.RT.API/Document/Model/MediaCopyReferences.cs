#define CODE_ANALYSIS
using MIVONEX.Common.DTO.Document;
using MIVONEX.Common.Interfaces;
using MIVONEX.Common.Interfaces.Document;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace MIVONEX.RT.API.Document.Model
{
    /// <summary>
    /// Tracking store for a document's new media the user uploaded.
    /// </summary>
    internal class MediaCopyReferences
    {
        /// <summary>
        /// Starts with empty maps; the field initializers already do the same.
        /// </summary>
        public MediaCopyReferences()
        {
            MapToOriginalStorageKey = new Dictionary<Guid, string>();
        }

        /// <summary>
        /// The given dictionaries are kept by reference, so later changes here show up in the
        /// caller's dictionaries too.
        /// </summary>
        public MediaCopyReferences(Dictionary<Guid, string> mediaStorageTagReferences, Dictionary<Guid, DtoCopiedMedia> copiedMedia)
        {
            MapToOriginalStorageKey = mediaStorageTagReferences;
            _copiedMedia = copiedMedia;
        }

        /// <summary>
        /// Map a newly added media Guid to its storage tag
        /// </summary>
        public Dictionary<Guid, string> MapToOriginalStorageKey { get; private set; } = new Dictionary<Guid, string>();

        /// <summary>
        /// Map a newly added media Guid to its copied media info
        /// </summary>
        public Dictionary<Guid, DtoCopiedMedia> _copiedMedia = new Dictionary<Guid, DtoCopiedMedia>();

        private readonly Dictionary<Guid, MediaCopy> _mapToLoadedMediaSources = new Dictionary<Guid, MediaCopy>();


        /// <summary>
        /// Add to dictionary
        /// </summary>
        /// <param name="copiedMedia"></param>
        /// <param name="copy"></param>
        public void Remember(DtoCopiedMedia copiedMedia, MediaCopy copy)
        {
            /// Copied media base info
            _copiedMedia[copiedMedia.MediaId] = copiedMedia;

            // Map the newly added media copy GUID -> memory stream
            _mapToLoadedMediaSources[copiedMedia.MediaId] = copy;

            // Map added media -> original storage tag
            MapToOriginalStorageKey[copy.Copy.ID] = copy.SourceMedia.GetStorageTag();
        }

        /// <summary>
        /// Attempts to fetch a download memory stream of story media by the new media ID.
        /// </summary>
        public Stream TryGetStream(GiuliaMemoryStreamProvider giuliaMemoryStreamProvider, string storageTag)
        {
            // Only media tags can be resolved; any other tag returns null.
            if (!StorageTag.IsMediaTag(storageTag))
                return null;

            var wantedMedia = StorageTag.GetIdAsGuidFromTag(storageTag);

            /// try to get the stream straight from the added 
            var stream = TryToGetStreamFromFreshlyAddedMedia(giuliaMemoryStreamProvider, wantedMedia);
            // Media added in this session take precedence over following the chain of original
            // tags.
            if (stream != null)
                return stream;

            /// loop until the initial storetag has been found that is the basis of the tag, and hence the stream.
            var loops = 0;
            var lookingForGuid = wantedMedia;
            string mediaStorageTag;
            // Follows copy-of-copy links back to the first copy whose source is not tracked
            // itself. Each step follows one link, so the map count bounds the chain and stops a
            // cyclic map from looping forever. Example: C copied from B and B copied from A gives
            // C -> tag(B) and B -> tag(A). The loop moves from C to B, then stops because A is not
            // a key, and tag(A) is returned.
            while (loops < MapToOriginalStorageKey.Count)
            {
                loops++;
                if (!MapToOriginalStorageKey.TryGetValue(lookingForGuid, out string newGuid))
                    break;
                var newMediaStorageTag = StorageTag.GetIdAsGuidFromTag(newGuid);
                if (!MapToOriginalStorageKey.ContainsKey(newMediaStorageTag))
                    break;
                lookingForGuid = newMediaStorageTag;
            }

            if (MapToOriginalStorageKey.TryGetValue(lookingForGuid, out mediaStorageTag))
                return giuliaMemoryStreamProvider.GetStreamFromCachedDocumentStreams(mediaStorageTag);
            else
                return null;
        }

        /// <summary>
        /// Looks first in the cached document streams under the source's tag, then falls back to
        /// the source media's own stream.
        /// </summary>
        private Stream TryToGetStreamFromFreshlyAddedMedia(GiuliaMemoryStreamProvider giuliaMemoryStreamProvider, Guid wantedMedia)
        {
            if (_mapToLoadedMediaSources.TryGetValue(wantedMedia, out MediaCopy mediaCopy))
            {
                var mediaCopyReferencesStorageTag = mediaCopy.SourceMedia.GetStorageTag();

                /// can the document wrapper provide it?
                var streamFromCachedDocumentStreams = giuliaMemoryStreamProvider.GetStreamFromCachedDocumentStreams(mediaCopyReferencesStorageTag);
                if (streamFromCachedDocumentStreams != null)
                {
                    return streamFromCachedDocumentStreams;
                }

                /// can we provide it ourselves?
                var mediaStream = mediaCopy.SourceMedia.MediaStream;
                if (mediaStream == null)
                    return null;
                // Rewinds so readers start at the beginning; a non-seekable stream is returned at
                // its current position.
                if (mediaStream.CanSeek)
                    mediaStream.Position = 0;
                return mediaStream;
            }
            return null;
        }

        /// <summary>
        /// When a media source stream is overwritten (most likely custom script), then we should overwrite any new media that we're keeping track of.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "We cannot dipose the memstream b/c the original stream has changed. \r\n            " +
            "This could only be solved if the server-save call would first copy the original media, but then other things would fail.")]
        public void SourceStreamChanged(GiuliaMemoryStreamProvider provider, Guid mivonexMediaId)
        {
            // Clear the copy'n'pasted media used to save to server, forcing the server save not to overwrite the current media
            // with the un-modified media copy.
            foreach (var item in _mapToLoadedMediaSources.ToList().Where(x => x.Value.SourceMedia.ID == mivonexMediaId).ToList())
            {
                // Copies of the changed media stop resolving back to it. Instead they get a
                // snapshot of the current content under their own tag, marked modified, and the
                // memory stream is handed to the provider.
                _mapToLoadedMediaSources.Remove(item.Key);
                MapToOriginalStorageKey.Remove(item.Key);

                var mediaCopy = item.Value.Copy;
                var memstream = new MemoryStream();

                if (item.Value.SourceMedia.MediaStream.CanSeek)
                    item.Value.SourceMedia.MediaStream.Position = 0L;
                item.Value.SourceMedia.MediaStream.CopyTo(memstream);
                memstream.Position = 0L;
                var storageTag = mediaCopy.GetStorageTag();
                provider.AddStream(storageTag, memstream);

                provider.MarkStreamAsModified(storageTag);
                _copiedMedia.Remove(item.Key);
            }

            // These are the copies whose original tag points at the changed media.
            foreach (var key in MapToOriginalStorageKey.Where(x => StorageTag.GetIdAsGuidFromTag(x.Value) == mivonexMediaId).Select(y => y.Key).ToList())
            {
                // If the changed media is itself a copy, the dependent copy is re-pointed to that
                // copy's original tag.
                if (MapToOriginalStorageKey.ContainsKey(mivonexMediaId))
                    MapToOriginalStorageKey[key] = MapToOriginalStorageKey[mivonexMediaId];

                /// some mediatracker refererences are made to other medias, base and create media copies for those too.
                var sourceStream = provider.GetStreamFromCachedDocumentStreams(MapToOriginalStorageKey[key]);
                // Only copies with copy info and a cached source stream are materialized. The
                // others keep the re-pointed tag.
                if (sourceStream != null && _copiedMedia.TryGetValue(key, out DtoCopiedMedia copiedMedia))
                {
                    var copy = new MemoryStream();
                    sourceStream.Position = 0L;
                    sourceStream.CopyTo(copy);
                    copy.Position = 0L;

                    var mediaTypeIdFromTag = StorageTag.GetMediaTypeIdFromTag(MapToOriginalStorageKey[key]);
                    // The new tag uses the copy's new owner and id, but keeps the media type of
                    // the source tag.
                    var newMediaStorageTag = StorageTag.GetStorageTagForMedia(copiedMedia.NewOwnerId, copiedMedia.MediaId, mediaTypeIdFromTag, provider.StorageIdentifier);
                    provider.AddStream(newMediaStorageTag, copy);
                    provider.MarkStreamAsModified(newMediaStorageTag);
                    _copiedMedia.Remove(key);
                    MapToOriginalStorageKey.Remove(key);
                }
            }
        }

        internal void Clear()
        {
            MapToOriginalStorageKey.Clear();
            _mapToLoadedMediaSources.Clear();
            _copiedMedia.Clear();
        }

        /// <summary>
        /// Returns the live dictionary; changes to it affect this tracker.
        /// </summary>
        internal Dictionary<Guid, DtoCopiedMedia> GetCopiedMedia()
        {
            return _copiedMedia;
        }

        /// <summary>
        /// Missing keys are ignored, because Dictionary.Remove only returns false for them.
        /// </summary>
        internal void RemoveMedia(Guid guid)
        {
            _copiedMedia.Remove(guid);
            _mapToLoadedMediaSources.Remove(guid);
            MapToOriginalStorageKey.Remove(guid);
        }
    }
}
