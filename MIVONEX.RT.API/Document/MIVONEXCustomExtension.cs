namespace MIVONEX.RT.API.Document
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using MIVONEX.Common.Utilities;
    using MIVONEX.RT.API.Document.Model;
    using MIVONEX.Common.Interfaces.Document.Modification;

    /// <summary>
    /// Base class for all custom extensions within a document.
    /// </summary>
    /// <list type="bullet">
    /// <item><see cref="MIVONEXDocument"/></item>
    /// <item><see cref="MIVONEXPage"/></item>
    /// <item><see cref="MIVONEXRow"/></item>
    /// <item><see cref="MIVONEXCell"/></item>
    /// </list>
    public abstract class MIVONEXCustomExtension : ModelObject
    {
        /// <summary>
        /// These two are plain fields rather than GetValue/SetValue entries, so changing them goes
        /// through none of the property-bag handling.
        /// </summary>
        private Guid _owner;
        /// <summary>
        /// Binary is the default for deserializing extension streams through
        /// GetExtensionData(Type).
        /// </summary>
        private SerializationType _serializationType = SerializationType.Binary;

        /// <summary>
        /// Initializes a new instance of the <see cref="MIVONEXCustomExtension"/> class
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "Need to initialize list in constructor")]
        protected MIVONEXCustomExtension()
            : base()
        {
            // Assigned through the private setter, so the list is tracked from the start.
            this.extensions = new List<MIVONEXExtensionStream>();
            this.HasModifications = false;
        }

        /// <summary>
        /// Gets the id of the owner of this custom extension stream.
        /// </summary>
        internal virtual Guid OwnerID
        {
            get
            {
                return _owner;
            }

            set
            {
                _owner = value;
                // Only streams already present get the new owner; streams added later copy OwnerID
                // in SetExtensionData.
                this.extensions.ForEach(e => e.OwnerID = _owner);
            }
        }

        internal List<MIVONEXExtensionStream> extensions
        {
            get { return this.GetValue<List<MIVONEXExtensionStream>>("extensions"); }
            private set
            {
                if (this.extensions != null) { this.StopTrackingModifications(this.extensions); }
                if (this.SetValue("extensions", value)) { this.TrackModifications(value); }
            }
        }

        /// <summary>
        /// Gets or sets the type of the serialization.
        /// </summary>
        /// <value>
        /// The type of the serialization.
        /// </value>
        public SerializationType SerializationType
        {
            get
            {
                return _serializationType;
            }

            set
            {
                _serializationType = value;
            }
        }

        /// <summary>
        /// Deserializes the custom extension (<see cref="MIVONEXExtensionBase"/>) of the specified type from the <see cref="MIVONEXCustomExtension"/> object.
        /// </summary>
        /// <param name="t">The object <see cref="Type"/> to read.</param>
        /// <returns>The deserialized object.</returns>
        internal MIVONEXExtensionBase GetExtensionData(Type t)
        {
            MIVONEXExtensionBase rv = null;
            // Check for official type name
            MIVONEXExtensionStream extension = this.extensions.FirstOrDefault(e => e.ExtensionTypeName.Equals(t.FullName, StringComparison.OrdinalIgnoreCase));

            if (extension == null)
            {
                // Try to find type via name only, independent of assemlby
                extension = this.extensions.FirstOrDefault(e => e.ExtensionTypeName.Equals(t.Name, StringComparison.OrdinalIgnoreCase));
                if (extension == null)
                    return null;
            }

            // A cached object is returned as is, so the stream is deserialized at most once per
            // entry.
            if (extension.ExtensionObject != null)
            {
                rv = extension.ExtensionObject;
            }
            else
            {
                Stream extensionStream = extension.ExtensionStream;
                if (extensionStream != null)
                {
                    // A non-seekable stream is read from wherever it currently stands.
                    if (extensionStream.CanSeek)
                    {
                        extensionStream.Position = 0;
                    }

                    rv = (MIVONEXExtensionBase)CustomExtensions.DeserializeObject(extensionStream, t, this._serializationType);
                    // The deserialized object is cached on the entry for later calls.
                    extension.ExtensionObject = rv;
                }
            }

            return rv;
        }

        /// <summary>
        /// Deserializes the specified registered custom extension into an instance of a <see cref="Type"/>.
        /// </summary>
        /// <typeparam name="ExtensionType">The type of the requested extension.</typeparam>
        /// <returns>The required extension data.</returns>
        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter", Justification = "There is no parameter")]
        public ExtensionType GetExtensionData<ExtensionType>()
            where ExtensionType : MIVONEXExtensionBase
        {
            // The cast throws if an entry found by simple name holds a cached object of another
            // type.
            return (ExtensionType)GetExtensionData(typeof(ExtensionType));
        }

        /// <summary>
        /// Gets an extension data stream of the location with the location of the custom extension write pointer pointing to the beginning.
        /// </summary>
        /// <param name="extensionTypename">The typename (eg type.FullName) of the extension to return the stream for.</param>
        /// <returns>The custom extension stream.</returns>
        public Stream GetExtensionData(string extensionTypename)
        {
            // Unlike the typed overload, there is no simple-name fallback. The raw stream is
            // unzipped into a separate stream, and the source is rewound before and after so later
            // readers start at position 0.
            var streamWithName = this.extensions.FirstOrDefault(e => e.ExtensionTypeName.Equals(extensionTypename, StringComparison.OrdinalIgnoreCase));
            if (streamWithName != null)
            {
                // Wind back this stream if possible.
                if (streamWithName.ExtensionStream.CanSeek)
                    streamWithName.ExtensionStream.Position = 0;

                var ms = streamWithName.ExtensionStream.UnzipStream();

                // Seek back to the position at the beginning if possible.
                if (streamWithName.ExtensionStream.CanSeek)
                    streamWithName.ExtensionStream.Position = 0;

                return ms;
            }

            return null;
        }

        /// <summary>
        /// Gets the extension types.
        /// </summary>
        /// <returns>The <see cref="Type"/> of of the registered custom extensions.</returns>
        public IList<string> GetExtensionTypes()
        {
            return this.extensions.Select(x => x.ExtensionTypeName).ToList();
        }

        /// <summary>
        /// Checks whether the <see cref="MIVONEXCustomExtension"/> object has an extension of a specified type.
        /// </summary>
        /// <typeparam name="ExtensionType">The type for which to check for.</typeparam>
        /// <returns>True, if the custom extension of the type ExtensionType exists and false if it does not exist.</returns>
        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter", Justification = "There is no parameter")]
        public bool HasExtensionData<ExtensionType>()
        {
            Type type = typeof(ExtensionType);
            // Uses the same two-step name match as GetExtensionData(Type), so it answers true
            // exactly when that lookup finds an entry.
            MIVONEXExtensionStream extension = this.extensions.FirstOrDefault(e => e.ExtensionTypeName.Equals(type.FullName, StringComparison.OrdinalIgnoreCase));
            if (extension == null)
            {
                extension = this.extensions.FirstOrDefault(e => e.ExtensionTypeName.Equals(type.Name, StringComparison.OrdinalIgnoreCase));
            }

            return extension != null;
        }

        /// <summary>
        /// Removes a custom extension object of a certain type.
        /// </summary>
        /// <typeparam name="ExtensionType">The type of the object to remove.</typeparam>
        /// <returns>Whether the object could be removed or not.</returns>
        [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter", Justification = "As this is removal method it is OK to provide type parameter")]
        public bool RemoveExtensionData<ExtensionType>()
            where ExtensionType : MIVONEXExtensionBase
        {
            // Matches only on exact, case-sensitive full type name. An entry that HasExtensionData
            // finds by simple name or different casing is not removed here, and false is returned.
            MIVONEXExtensionStream extension = this.extensions.FirstOrDefault(ex => ex.ExtensionTypeName == typeof(ExtensionType).FullName);
            if (extension != null)
            {
                RemoveExtension(extension);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Provides a string representation of the custom extension.
        /// </summary>
        /// <returns>a string describing the modified extension streams</returns>
        public override string ToString()
        {
            if (!IsLoaded)
            {
                return "Custom extension not loaded";
            }

            if (HasModifications)
            {
                // An unmodified extension prints as an empty string.
                return string.Format("Containing {0} Extension Streams (modified Types: {1})", this.extensions.Count(), string.Join(";", this.extensions.Where(e => e.IsModified).Select(e => e.ExtensionTypeName)));
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Serializes a custom extension (<see cref="MIVONEXExtensionBase"/>) instance into the <see cref="MIVONEXCustomExtension"/> object.
        /// If a custom extension with the seame type already exists, it will be overwritten.
        /// </summary>
        /// <typeparam name="ExtensionType">The type of the extension.</typeparam>
        /// <param name="extension">The object to serialize.</param>
        public void SetExtensionData<ExtensionType>(ExtensionType extension)
            where ExtensionType : MIVONEXExtensionBase
        {
            if (extension == null)
            {
                throw new ArgumentNullException("extension");
            }

            Type t = typeof(ExtensionType);
            this.SetExtensionData(t, extension);
        }

        /// <summary>
        /// Serializes a custom extension (<see cref="MIVONEXExtensionBase"/>) instance into the <see cref="MIVONEXCustomExtension"/> object.
        /// If a custom extension with the seame type already exists, it will be overwritten.
        /// </summary>
        /// <typeparam name="ExtensionType">The type of the extension.</typeparam>
        /// <param name="extension">The object to serialize.</param>
        [Obsolete("This property is obsolete and will be removed in version 1.6+. Please use SetExtensionData instead.", false)]
        public void AddExtensionData<ExtensionType>(ExtensionType extension)
            where ExtensionType : MIVONEXExtensionBase
        {
            SetExtensionData(extension);
        }

        internal void SetExtensionData(Type t, MIVONEXExtensionBase extension)
        {
            // An existing entry is found by full name only and reused; both type names are then
            // rewritten from t.
            MIVONEXExtensionStream existing = this.extensions.FirstOrDefault(e => e.ExtensionTypeName.Equals(t.FullName, StringComparison.OrdinalIgnoreCase));

            if (existing == null)
            {
                existing = new MIVONEXExtensionStream();
                this.extensions.Add(existing);
                // Only a new entry raises ItemAdded; overwriting an existing one relies on the
                // entry's own modification tracking.
                this.NotifyModification(this, "CustomExtensions", existing, ModificationType.ItemAdded);
            }

            existing.ExtensionObject = extension;
            existing.ExtensionTypeName = t.FullName;
            existing.ExtensionTypeQualifiedName = t.AssemblyQualifiedName;
            // The owner is copied at set time; later OwnerID changes reach it through the OwnerID
            // setter.
            existing.OwnerID = this.OwnerID;

            // The serializer does not seem to be assigned in deserialization.
            // Track the modifications will create the serilaizer. As we track
            // modifications only once the serializer is already present, in which case no
            // serializer should be created on the stream.
            if (this.Serializer != null)
                existing.Serializer = this.Serializer;

            // The listener count guards against tracking the same entry twice when it is set
            // repeatedly.
            if (existing.ModificationListeners.Count == 0)
                this.TrackModifications(existing);
        }

        internal bool RemoveExtension(MIVONEXExtensionStream extension)
        {
            if (extension == null)
            {
                throw new ArgumentNullException("extension");
            }

            // An entry that is not in the list yields false and triggers no notification.
            if (!this.extensions.Contains(extension))
            {
                return false;
            }

            this.StopTrackingModifications(extension);
            // Listeners are notified before the entry leaves the list.
            this.NotifyModification(this, "CustomExtensions", extension, ModificationType.ItemDeleted);

            return this.extensions.Remove(extension);
        }

        protected override void AfterSerialization()
        {
            // Mark extension streams as written if they are modified. Streams are only loaded
            // if necessary.
            foreach (var extensionStream in extensions)
            {
                // Unmodified streams are skipped, so only changed extensions are marked for
                // writing.
                if (!extensionStream.IsModified)
                    continue;

                var sp = Serializer.StreamProvider;
                if (sp != null)
                    sp.MarkStreamAsModified(extensionStream.GetStorageTag());

                // The flag is cleared even when there is no stream provider to mark the stream.
                extensionStream.IsModified = false;
            }
        }

        /// <summary>
        /// Method is executed after automatic deserialization
        /// </summary>
        protected override void AfterDeserialization()
        {
            // Tracking is attached only for loaded objects that have an extension list.
            if (IsLoaded && extensions != null)
                TrackModifications(extensions);
        }

        internal virtual void serializeExtensions()
        {
            foreach (var extension in this.extensions)
            {
                extension.serializeExtension();
            }
        }
    }
}
