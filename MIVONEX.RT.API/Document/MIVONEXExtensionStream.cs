/*
 * Wraps one extension object as a storable model object whose serialized form lives in the
 * "ExtensionStream" property. Reading ExtensionObject deserializes that stream once, using the
 * type named by ExtensionTypeQualifiedName, caches the object, and swaps the stored stream for a
 * ReadOnceStream that re-serializes the cached object. Setting ExtensionObject caches the value
 * and stores such a stream the same way. Access to the cache and the stream property goes through
 * lock(this). Unload, UnloadIfNotSeekable and copyStream hand the loaded stream back to the
 * serializer's stream provider through unloadExtStream, which throws unless the stream property is
 * loaded.
 */
using System;
using System.Collections.Generic;
using MIVONEX.Common.Utilities;
using MIVONEX.RT.API.Document.Model;
using System.IO;
using MIVONEX.Common.Utilities.Settings;
using System.Reflection;
using MIVONEX.Common.DTO;
using MIVONEX.Common.Interfaces.Document.Modification;

namespace MIVONEX.RT.API.Document
{
    /// <summary>
    /// Every MIVONEXExtensionBase are saved to the storage as stream objects.
    /// </summary>
    internal class MIVONEXExtensionStream : ModelObject
    {

        /// <summary>
        /// Created on first use by GetAppSettings, which is only reached when an unload has to be
        /// decided.
        /// </summary>
        private IAppSettings _appSettings = null;
        /// <summary>
        /// Cached deserialized object. While it is non-null, copyStream and
        /// CreateExtensionStreamFromExtensionObject serialize from it instead of reading the stored
        /// stream.
        /// </summary>
        MIVONEXExtensionBase _extensionObject = null;
        /// <summary>
        /// Format used both to deserialize the stored stream and to serialize the cached object.
        /// </summary>
        SerializationType _serializationType = SerializationType.XML;
        /// <summary>
        /// Guid.Empty means no owner has been assigned yet; the OwnerID setter uses this to tell a
        /// first assignment from a move.
        /// </summary>
        private Guid _ownerId = Guid.Empty;

        /// <summary>
        /// Constructor
        /// </summary>
        public MIVONEXExtensionStream()
        {
            // Each new instance gets a fresh ID, kept as a string in the property bucket.
            ID = Guid.NewGuid();
        }

        /// <summary>
        /// Gets the storage tag.
        /// </summary>
        /// <returns></returns>
        internal override String GetStorageTag()
        {
            var provider = Serializer.StreamProvider;

            // Stays -1 when there is no provider or it has no custom-extension media type.
            Int32 tagId = -1;
            if (provider != null)
            {
                var temp = provider.GetDtoMediaType(DtoSystemMediaType.CustomExtension);
                if (temp != null)
                {
                    tagId = temp.MediaTypeID;
                }
            }

            return StorageTag.GetStorageTagForMedia(OwnerID, ID, tagId, provider.StorageIdentifier);
        }

        internal Guid OwnerID
        {
            get { return _ownerId; }
            set
            {
                // Only a change away from an existing owner is reported, as ItemMoved; the first
                // assignment raises no notification.
                if (_ownerId != Guid.Empty)
                    NotifyModification(this, "OwnerID", value, ModificationType.ItemMoved);
                _ownerId = value;
            }
        }

        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        /// <value>The ID.</value>
        internal Guid ID
        {
            get
            {
                String input = GetValue<String>("ID");

                // A missing or empty stored string reads back as Guid.Empty rather than failing;
                // any other string must parse as a Guid or the constructor throws.
                if (String.IsNullOrEmpty(input))
                    return Guid.Empty;

                return new Guid(input);
            }
            set { SetValue("ID", value.ToString()); }
        }

        /// <summary>
        /// Gets or sets the type name of the extension.
        /// </summary>
        /// <value>The type of the extension.</value>
        internal String ExtensionTypeName
        {
            get { return GetValue<String>("ExtensionTypeName"); }
            set { SetValue("ExtensionTypeName", value); }
        }

        /// <summary>
        /// Gets or sets the qualified type name of the extension.
        /// </summary>
        internal String ExtensionTypeQualifiedName
        {
            get { return GetValue<String>("ExtensionTypeQualifiedName"); }
            set { SetValue("ExtensionTypeQualifiedName", value); }
        }

        /// <summary>
        /// Gets or sets the extension object.
        /// </summary>
        /// <value>The extension object.</value>
        public MIVONEXExtensionBase ExtensionObject
        {
            get
            {
                lock (this)
                {
                    // Deserialization happens only while nothing is cached and a stored stream
                    // exists, so later reads return the cached object.
                    if (_extensionObject == null && ExtensionStream != null)
                    {
                        // The stream may already have been read, so it is moved back to the start
                        // before deserializing.
                        RewindExtensionStream();

                        // The "as" cast gives null when the stream holds some other type; the
                        // original stream is then left in place.
                        _extensionObject = ExtensionStream.DeserializeObject(getTypeVersionIndependent(), _serializationType) as MIVONEXExtensionBase;

                        if (_extensionObject != null)
                        {
                            // Uses SetValueNoNotify, unlike the setter below, so that reading the
                            // property swaps the stored stream for one built from the cached
                            // object.
                            SetValueNoNotify("ExtensionStream", CreateExtensionStreamFromExtensionObject());
                        }
                    }
                    return _extensionObject;
                }
            }
            set
            {
                lock (this)
                {
                    // The cache must be assigned first because
                    // CreateExtensionStreamFromExtensionObject reads it; assigning null stores a
                    // null stream.
                    _extensionObject = value;
                    ExtensionStream = CreateExtensionStreamFromExtensionObject();
                }
            }
        }

        /// <summary>
        /// Rewinds the extension stream to the start.
        /// </summary>
        private void RewindExtensionStream()
        {
            // A stream that cannot seek is left at its current position.
            if (ExtensionStream.CanSeek)
            {
                ExtensionStream.Position = 0;
            }
            else if (!ExtensionStream.CanSeek && ExtensionStream.Position == 0)
            {
            }
        }

        /// <summary>
        /// Gets the type of the extension, regardless of the version it was compiled against.
        /// </summary>
        /// <returns></returns>
        private Type getTypeVersionIndependent()
        {
            // any version of the type will do
            return Type.GetType(ExtensionTypeQualifiedName, (assembly_name) =>
              {
                  // Clearing the version lets Assembly.Load bind to whichever version of the
                  // assembly is available.
                  assembly_name.Version = null;

                  return Assembly.Load(assembly_name);
              }, (assembly, type_name, ignore_case) =>
              {
                  // The assembly is null when the type name is not assembly-qualified;
                  // throwOnError is false, so an unresolved type yields null instead of an
                  // exception.
                  return assembly == null
                    ? Type.GetType(type_name, false, ignore_case)
                    : assembly.GetType(type_name, false, ignore_case);
              });
        }

        /// <summary>
        /// Creates a stream from extension object.
        /// </summary>
        /// <returns></returns>
        private ReadOnceStream CreateExtensionStreamFromExtensionObject()
        {
            // The lambda reads _extensionObject when it runs, so it serializes whatever object is
            // cached at that moment.
            if (_extensionObject != null)
                return new ReadOnceStream(
                    () => _extensionObject.SerializeObject(_serializationType, _extensionObject.UseFileStreamStorage));

            return null;
        }

        internal string extensionAsString
        {
            get
            {
                lock (this)
                {
                    // Returns the stream's content as a string after rewinding, or an empty string
                    // when no stream is stored.
                    if (ExtensionStream != null)
                    {
                        RewindExtensionStream();
                        return ExtensionStream.DeserializeObjectToString();
                    }
                    return "";
                }
            }
        }

        /// <summary>
        /// Gets or sets the extension stream.
        /// </summary>
        /// <value>The extension stream.</value>
        [StorageConverter(typeof(MediaStorageValueConverter), IsBinary = true, IsDelayed = true, IsExternal = true)]
        internal Stream ExtensionStream
        {
            get
            {
                lock (this)
                {
                    return GetValue<Stream>("ExtensionStream");
                }
            }
            set
            {
                lock (this)
                {
                    SetValue("ExtensionStream", value);
                }
            }
        }

        /// <summary>
        /// Copies the stream.
        /// The extension is copied into a new memory stream; when no extension object is loaded,
        /// the original extension stream is unloaded after copying.
        /// </summary>
        /// <returns></returns>
        internal Stream copyStream()
        {

            // The caller owns and must dispose the returned copy.
            var copy = new MemoryStream();

            try
            {
                // A cached object is re-serialized, so edits made to it since loading are included
                // in the copy.
                if (_extensionObject != null)
                {

                    _extensionObject.SerializeObject(_serializationType, _extensionObject.UseFileStreamStorage).CopyTo(copy);

                }
                else
                {

                    ExtensionStream.CopyTo(copy);

                    // The stored stream has just been read to its end; a non-forced unload
                    // releases it if it cannot seek and otherwise rewinds it.
                    unloadExtStream(false);
                }

                // Rewound so the caller reads the copy from the start.
                copy.Position = 0;
            }
            catch (Exception)
            {
                // The partly filled copy is disposed before the exception is rethrown, so nothing
                // leaks on failure.
                if (copy != null)
                {
                    copy.Dispose();
                }

                throw;
            }

            return copy;
        }

        /// <summary>
        /// Unload...
        /// </summary>
        /// <returns></returns>
        internal Boolean Unload()
        {
            // Returning false here avoids the InvalidOperationException that unloadExtStream
            // throws for an unloaded stream.
            if (GetIsLoaded("ExtensionStream") == false)
                return false;

            return unloadExtStream(true);

        }

        /// <summary>
        /// Unload if not seekable (memory streams with giulia)
        /// </summary>
        /// <returns></returns>
        internal Boolean UnloadIfNotSeekable()
        {
            if (GetIsLoaded("ExtensionStream") == false)
                return false;

            // Non-forced: a seekable stream is kept and rewound unless the app setting forces
            // unloading.
            return unloadExtStream(false);
        }

        private IAppSettings GetAppSettings()
        {
            if(_appSettings == null)
            {
                _appSettings = new AppSettings();
            }

            return _appSettings;
        }

        /// <summary>
        /// Unloads the extension stream.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">A ExtensionStream must be loaded first!</exception>
        private Boolean unloadExtStream(Boolean force = false)
        {
            lock (this)
            {
                // A missing storage tag means the stream was never bound to storage, so there is
                // nothing to unload.
                object tag = GetTag(() => ExtensionStream);
                if (tag == null)
                    throw new InvalidOperationException("A ExtensionStream must be loaded first!");

                bool unloaded = false;

                if (GetIsLoaded("ExtensionStream"))
                {
                    PropertyBucket.PropertyItem streamProperty = Properties["ExtensionStream"];
                    var val = streamProperty.Value as Stream;
                    if (val != null)
                    {
                        // Example: a seekable MemoryStream with force false and the setting false
                        // is kept, rewound to 0, and the method returns false; with force true it
                        // is released and the method returns true.
                        if (force || !val.CanSeek || GetAppSettings().ReadBool("document.force_unload.all_streams"))
                        {
                            // The property is reset before the provider drops its cached copy, so
                            // the next read goes back through the storage converter.
                            streamProperty.Reset();
                            Serializer.StreamProvider.UnloadCachedStream(val);
                            unloaded = true;
                        }
                        else
                        {
                            val.Position = 0;
                        }
                    }
                    else
                    {
                        // The property is marked loaded but holds null or a non-stream value.
                        throw new InvalidCastException("Invalid value in ExtensionStream property. It must be a stream (and not null)!");
                    }
                }
                else
                {
                    throw new InvalidOperationException("A ExtensionStream must be loaded first!");
                }

                return unloaded;
            }
        }

        internal Stream serializeExtension()
        {
            Stream stream = null;

            // Goes through the ExtensionObject getter, which deserializes the stored stream first
            // if nothing is cached.
            if (ExtensionObject != null)
            {
                stream = ExtensionObject.SerializeObject(_serializationType, _extensionObject.UseFileStreamStorage);

                // Unlike the getter's swap, this uses the notifying SetValue; returns null and
                // changes nothing when there is no object.
                SetValue("ExtensionStream", stream);
            }

            return stream;
        }

        public SerializationType SerializationType
        {
            // Changing the format affects only later serialization and deserialization, not a
            // stream already stored.
            get { return _serializationType; }
            set { _serializationType = value; }
        }

        public Boolean IsModified
        {
            get { return HasModifications; }
            set
            {
                // Only false is accepted, which clears HasModifications; true throws.
                if (value == true)
                {
                    throw new InvalidOperationException("IsModified can be only used to clear modifications.");
                }

                HasModifications = value;
            }
        }

        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </returns>
        public override string ToString()
        {
            // An unloaded object reports that state instead of reading ExtensionTypeName.
            if (IsLoaded == false)
            {
                return "Extension stream not loaded";
            }

            return String.Format("Extension Stream (Type: {0})", ExtensionTypeName);
        }
    }
}
