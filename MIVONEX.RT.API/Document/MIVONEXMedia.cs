using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using MIVONEX.Common.DTO;
using MIVONEX.Common.Interfaces.Document;
using MIVONEX.Common.Utilities.Settings;
using MIVONEX.RT.API.Document.Model;
using MIVONEX.Common.Interfaces.Document.Modification;

namespace MIVONEX.RT.API.Document
{
    /// <summary>
    /// Provides access to a media item stored within a MIVONEXDocument
    /// </summary>
    public class MIVONEXMedia : ModelObject
    {
        /// <summary>
        /// Created on first use by GetAppSettings.
        /// </summary>
        IAppSettings _appSettings;

        /// <summary>
        /// Set only by the file-path Initialize when deleteFileAfterwards is true. It is acted on
        /// only by deleteIfRequested.
        /// </summary>
        internal string FileToDelete { get; set; }

        #region Accessor Properties

        // OBJECT INTERFACE

        MIVONEXDocument _owner;
        /// <summary>
        /// The owner document of this media. Only available if we're loading the media using an object model.
        /// </summary>
        internal MIVONEXDocument OwnerDocument
        {
            get { return _owner; }
            set
            {
                _owner = value;
                // The serializer is taken from the owner, so assigning a null owner throws a
                // NullReferenceException.
                this.Serializer = _owner.Serializer;
            }
        }

        /// <summary>
        /// Held outside the property store. AfterDeserialization rebuilds it from MediaTypeID, and
        /// only when a StreamProvider exists.
        /// </summary>
        DtoMediaType _mediaType;

        /// <summary>
        /// The name of the media
        /// </summary>
        public string Name
        {
            get { return GetValue<string>(); }
            internal set { SetValue(value); }
        }

        /// <summary>
        /// The original file name of a media item, meaning without it's extension. May be null for items that don't
        /// have an original file name such as text.
        /// </summary>
        public string OriginalFileName
        {
            get { return GetValue<string>(); }
            internal set { SetValue(value); }
        }

        /// <summary>
        /// The unique identifier of the media item
        /// </summary>
        public Guid ID
        {
            get
            {
                var result = GetValue<string>();
                // A missing or empty stored id maps to Guid.Empty instead of throwing.
                if (String.IsNullOrEmpty(result))
                    return Guid.Empty;
                else
                    return new Guid(result);
            }
            internal set { SetValue(value.ToString()); }
        }

        /// <summary>
        /// Whether this media has been deleted or not
        /// </summary>
        internal bool IsDeleted { get; private set; }

        /// <summary>
        /// A flag that indicates wheter media has owner document or not
        /// </summary>
        internal bool HasOwner
        {
            get { return this.OwnerDocument != null; }
        }

        /// <summary>
        /// Internal method that sets the internal flag that this media has been deleted
        /// </summary>
        internal void SetDeleted()
        {
            // A one-way flag; nothing shown clears it again.
            this.IsDeleted = true;
        }

        /// <summary>
        /// The file extension of the media item (e.g. ".png"), must contain preceding '.' if not blank.
        /// </summary>
        public string Extension
        {
            get { return GetValue<string>(); }
            internal set { SetValue(value); }
        }

        /// <summary>
        /// The media type of the media. If you are obtaining a media item from the document you uploaded yourselves,
        /// it is recommended to check that the correct type was detected manually. There have been issues with the 
        /// user-supplied media types being ignored by the server. This will be fixed in 1.3+.
        /// </summary>
        public DtoMediaType MediaType
        {
            get { return this._mediaType; }
            // Does not update MediaTypeID, so callers that set one must set the other, as
            // CreateCopy does.
            internal set { _mediaType = value; }
        }   

        /// <summary>
        /// The media type ID of the media.
        /// </summary>
        public int MediaTypeID
        {
            get { return GetValue<int>(); }
            internal set { SetValue(value); }
        }

        // STREAM INTERFACE

        /// <summary>
        /// The actual Stream of the media item represented by <see cref="MIVONEXMedia"/>. Must not be null.
        /// </summary>
        [StorageConverter(typeof(MediaStorageValueConverter), IsBinary = true, IsDelayed = true, IsExternal = true)]         
        public Stream MediaStream
        {
            get { return GetValue<Stream>(); }
            set
            {
                // The provider is told about the change, using the current ID, before the new
                // stream is stored. If the owner, serializer or provider is missing, the
                // notification is skipped silently.
                if (OwnerDocument != null)
                    if (OwnerDocument.Serializer != null)
                        if (OwnerDocument.Serializer.StreamProvider != null)
                            OwnerDocument.Serializer.StreamProvider.MediaStreamWasChanged(this.ID);
                SetValue(value);
            }
        }

        /// <summary>
        /// Collect the system internal locks on 
        /// </summary>
        internal bool UnloadIfNotSeekable()
        {
            if (!GetIsLoaded("MediaStream"))
                return false; // Nothing to do here

            // Not forced: a seekable stream stays loaded and rewound unless the
            // document.force_unload.all_streams setting is true.
            return unloadMedia(false); // Our MediaStore normally handles streams fine, but we can override it here, if set
        }

        /// <summary>
        /// Call this method to try and free any resources that we may have reserved on your system
        /// by loading this Media's Stream. The locks on the resource is normally released when the <see cref="MIVONEXServerDocument"/>
        /// object is Released, but sometimes you just can't wait, and you need to access the file.
        /// </summary>
        /// <returns>Whether we will be releasing the resource.</returns>
        /// <remarks>
        /// <para>The unloading operation may be unsuccessful depending of the two properties mentioned below:</para>
        /// <ul>
        ///     <li>
        ///         If the MediaStream was opened with <see cref="MIVONEX.RT.API.Document.Utilities.StreamProvider"/> (which
        ///         is the usual case when working with Document API), the behavior of this method is affected by
        ///         <i>document.force_unload.all_streams</i> <see cref="MIVONEX.Common.Utilities.Settings.IAppSettings">app setting</see>: 
        ///         when set to <c>false</c>, it will only release the streams that are from local storage or otherwise can be
        ///         seeked, and will return <c>false</c> for streams from external source that can't be reloaded. When set
        ///         to <c>true</c>, it will unload all streams regardless of their source, and will return <c>false</c>
        ///         for streams that cannot be reloaded after being unloaded.
        ///     </li>
        ///     <li>
        ///         If the MediaStream is not opened with any <see cref="MIVONEXStreamProvider"/>, the method will only
        ///         cache the stream into a temporary file.
        ///     </li>
        /// </ul>
        /// </remarks>
        public bool Unload()
        {
            if (!GetIsLoaded("MediaStream"))
                return false; // Nothing to do here

            // Passes force true, so neither seekability nor the app setting is consulted; a loaded
            // stream is always released.
            return unloadMedia(true);
        }

        bool unloadMedia(bool force = false)
        {
            lock (this) // We're doing an unload, so we can't let anyone just get the stream from underneath our noses...
            {
                if (GetTag<Stream>(() => MediaStream) != null &&
                    this.GetIsLoaded("MediaStream") == true)
                {
                    var prop = this.Properties["MediaStream"]; // Hack, bypass internal setter, so we don't get the Stream reloaded!!!
                    var strm = prop.Value as Stream;
                    if (strm != null)
                    {
                        // force short-circuits the check. The app setting is read only for
                        // seekable streams when not forcing, e.g. force false, CanSeek true,
                        // setting false keeps the stream.
                        if (force || !strm.CanSeek || GetAppSettings().ReadBool("document.force_unload.all_streams"))
                        {
                            prop.Reset(); // Make sure we can try and load again later...
                            // Relies on Serializer.StreamProvider being set whenever a stream is
                            // loaded.
                            Serializer.StreamProvider.UnloadCachedStream(strm); // Release the lock...
                            return true;
                        }
                        else
                        {
                            // The stream stays loaded but is rewound, so the next reader starts at
                            // the beginning.
                            strm.Position = 0;
                            return false;
                        }
                    }
                    else
                        throw new InvalidCastException("Invalid value in MediaStream property. It must be a stream (and not null)!");
                }
                else
                    throw new InvalidOperationException("A media must be loaded first!");
            }
        }

        /// <summary>
        /// Creates one settings instance per media, reused by later unloads.
        /// </summary>
        IAppSettings GetAppSettings()
        {
            if (_appSettings == null)
                _appSettings = new AppSettings();
            return _appSettings;
        }

        #endregion

        #region Static API

        /// <summary>
        /// Obtains one of the registered media types (if available)
        /// </summary>
        /// <param name="mediaTypeName">The name of the media type</param>
        /// <returns>A media type by the given name</returns>
        [Obsolete("Please use ISTGMediaTypeService.GetMediaType(string) instead. The method can be found on the MIVONEXMediaTypeService object. " 
            + "This method will be removed in version 2.2+.", false)]
        public static DtoMediaType GetMediaType(string mediaTypeName)
        {
            return MIVONEXMedia.GetMediaTypeService().GetMediaType(mediaTypeName);
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope",
            Justification = "MIVONEXMediaTypeService doesn't really need disposing, but we can't change that interface.")]
        private static ISTGMediaTypeService GetMediaTypeService()
        {
            return new MIVONEXMediaTypeService(ClientFactory.InternalDefault.GetDocumentRestServiceCommunicator());
        }

        /// <summary>
        /// Obtains a list of the registered media types supported on this STGRT Server
        /// </summary>
        [Obsolete("Please use ISTGMediaTypeService.LoadAvailableMediaTypes() instead. The method can be found on the MIVONEXMediaTypeService object. " 
            + "This method will be removed in version 2.2+.", false)]
        public static ReadOnlyCollection<DtoMediaType> AvailableMediaTypes
        {
            get
            {
                // Builds a new service and a new list on every read. Keep the result rather than
                // reading this in a loop.
                return MIVONEXMedia.GetMediaTypeService().LoadAvailableMediaTypes().ToList().AsReadOnly();
            }
        }



        /// <summary>
        /// Obtains a list of the registered media types supported on this STGRT Server
        /// </summary>
        [Obsolete("Please use ISTGMediaTypeService.LoadSystemMediaTypes() instead. The method can be found on the MIVONEXMediaTypeService object. " 
            + "This method will be removed in version 2.2+.", false)]
        public static ReadOnlyCollection<DtoMediaType> SystemMediaTypes
        {
            get
            {
                return MIVONEXMedia.GetMediaTypeService().LoadSystemMediaTypes().ToList().AsReadOnly();
            }
        }

        /// <summary>
        /// Method that initializes the MIVONEXMedia based on stream, name, extension, and media type. Must NOT be
        /// used when adding a media to a MIVONEXDocument.
        /// </summary>
        /// <param name="name">Name of the media.</param>
        /// <param name="extension">File extension of the media item (e.g. ".png"), must contain preceding '.' if not blank.</param>
        /// <param name="mediaType">Media Type of the media item</param>
        /// <param name="mediaStream">Media that corresponds to input path.</param>
        /// <returns>Newly initialized media.</returns>
        public static MIVONEXMedia Initialize(string name, string extension, DtoMediaType mediaType, Stream mediaStream)
        {
            // Only mediaType is validated. The name, extension and stream may be null.
            if (mediaType == null)
            {
                throw new ArgumentNullException("mediaType");
            }

            // OwnerDocument is not set yet, so the MediaStream setter raises no provider
            // notification here.
            return new MIVONEXMedia
            {
                ID = Guid.NewGuid(),
                Name = name,
                Extension = extension,
                MediaTypeID = mediaType.MediaTypeID,
                _mediaType = mediaType,
                MediaStream = mediaStream
            };
        }

        /// <summary>
        /// Method that initializes the MIVONEXMedia based on file path, and media type. Must NOT be used when 
        /// adding a media to a MIVONEXDocument.
        /// </summary>
        /// <param name="name">Name of the media.</param>
        /// <param name="mediaType">Media Type of the media item</param>
        /// <param name="mediaFilePath">Media path (including the file name).</param>
        /// <param name="deleteFileAfterwards">If the specified file should be deleted after document is deleted.</param>
        /// <returns>Newly initialized media.</returns>
        public static MIVONEXMedia Initialize(string name, DtoMediaType mediaType, string mediaFilePath, bool deleteFileAfterwards)
        {
            if (mediaType == null)
            {
                throw new ArgumentNullException("mediaType");
            }

            MIVONEXMedia result = new MIVONEXMedia();

            result.ID = Guid.NewGuid();
            result.Name = name;
            
            result.MediaTypeID = mediaType.MediaTypeID;
            result._mediaType = mediaType;

            FileInfo fileInfo = new FileInfo(mediaFilePath);

            // FileInfo.Extension keeps the leading dot: "scan.tif" gives ".tif".
            result.Extension = fileInfo.Extension;

            // FileInfo.Name includes the extension, so "C:\in\scan.tif" gives "scan.tif".
            result.OriginalFileName = fileInfo.Name;

            // File.OpenRead throws when the file is missing or unreadable. The stream stays open
            // until the media is unloaded.
            result.MediaStream = File.OpenRead(mediaFilePath);

            if (deleteFileAfterwards)
            {
                result.FileToDelete = mediaFilePath;
            }

            return result;
        }

        /// <summary>
        /// Creates a copy of the media with a new ID. Used internally to copy a document.
        /// </summary>
        /// <remarks>For api use only.</remarks>
        /// <param name="newId">The new ID of the media copy.</param>
        internal MIVONEXMedia CreateCopy(Guid newId)
        {
            // OriginalFileName and FileToDelete are not copied, so a copy never deletes the source
            // file. The copy has no owner document.
            MIVONEXMedia result = new MIVONEXMedia
            {
                Extension = this.Extension,
                ID = newId,
                MediaType = this.MediaType,
                MediaTypeID = this.MediaTypeID,
                Name = this.Name
            };

            result.copyDelayLoadedProperties(this);

            return result;
        }
        #endregion

        internal void deleteIfRequested()
        {
            if (this.FileToDelete != null)
            {
                // File.Delete does not throw when the file no longer exists, but it throws an
                // IOException while the file is still open.
                File.Delete(this.FileToDelete);
            }
        }

        internal override string GetStorageTag()
        {
            // Covers both a missing owner and an owner without a work item.
            if (OwnerDocument?.WorkItem == null)
                throw new InvalidOperationException("Cannot get a media storage tag without the parent having a work item");

            return StorageTag.GetStorageTagForMedia (OwnerDocument.ID, this.ID, this.MediaTypeID, OwnerDocument.WorkItem.DocumentStorageID);
        }

        internal ReadOnlyDictionary<string, IModificationSubject> Modifications
        {
            get
            {
                // A snapshot; modifications made after this call are not reflected in the returned
                // dictionary.
                var result = new Dictionary<string, IModificationSubject>();

                foreach (var item in this.ModificationReasons)
                {
                    result.Add(item.Key, item.Value.Subject);
                }

                return new ReadOnlyDictionary<string, IModificationSubject>(result);
            }
        }

        internal override List<DtoDocumentAudit> InternalGetDocumentAudits(Guid ownerDocumentID)
        {
            var result = new List<DtoDocumentAudit>();

            foreach (var item in this.ModificationReasons)
            {
                // Only entries with a listener produce audit records; the others are skipped.
                if (item.Value.HasListener)
                {
                    DtoDocumentAudit audit = new DtoDocumentAudit
                    {
                        DocumentID = ownerDocumentID,
                        Action = item.Value.ModificationTypeText,
                        Property = item.Value.PropertyName,
                        Object = item.Value.Subject.ToString(),
                        Value = item.Value.ModificationValueText,
                        TimeStamp = item.Value.TimeStamp
                    };
                    result.Add(audit);
                }
            }

            return result;
        }

        /// <inheritdoc />
        protected override void AfterSerialization()
        {
            // Matches keys ending in MediaStream, ignoring case. GetStorageTag throws here when
            // the owner has no work item.
            if (this.ModificationReasons.Any (i => i.Key.EndsWith ("MediaStream", StringComparison.InvariantCultureIgnoreCase)))
            {
                Serializer.StreamProvider.MarkStreamAsModified(this.GetStorageTag());
            }
            // Cleared whether or not the stream was marked as modified.
            this.HasModifications = false;
        }

        /// <inheritdoc />
        protected override void AfterDeserialization()
        {
            base.AfterDeserialization();

            // Without a stream provider, MediaType stays null after loading even though
            // MediaTypeID is set.
            if (Serializer.StreamProvider != null)
                this._mediaType = Serializer.StreamProvider.GetDtoMediaType(this.MediaTypeID);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            if (IsLoaded)
                return String.Format("Media (ID: {0})", this.ID.ToString());
            else
                return "Media is not loaded";
        }
    }
}
