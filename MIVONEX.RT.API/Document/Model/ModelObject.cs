using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using MIVONEX.Common.DTO;
using MIVONEX.Common.Interfaces.Document.Modification;

namespace MIVONEX.RT.API.Document.Model
{
    /// <summary>
    /// base type for all model objects with modification tracking
    /// and notification of modification listeners.
    /// in addition, support for node specific information is provided via
    /// the property bucket.
    /// </summary>
    public abstract class ModelObject : PropertyBucket, IXmlSerializable, IModificationSubject, IStoreable, IModificationListener
    {
        /// <summary>
        /// Starts empty; the setter rejects null and empty, so once set it is always non-empty.
        /// </summary>
        private string _externalLoadPath = string.Empty;

        private List<IModificationListener> _modificationListeners = new List<IModificationListener>();

        /// <summary>
        /// Created on first access as a live read-only view over _modificationReasons.
        /// </summary>
        private ReadOnlyDictionary<string, Modification> _modificationReasonsReadOnly;

        /// <summary>
        /// additional modification reason for each property that has updates and doesnt
        /// extend PropertyBucket yet - by default this is identical
        /// to the ModificationReasons present in PropertyBucket
        /// but this may be filled independent by derived instances
        /// if PropertyBucket's functionality is not sufficient
        /// </summary>
        private Dictionary<string, Modification> _modificationReasons = new Dictionary<string, Modification>();

        #region ctor

        /// <summary>
        /// New instances count as loaded, so PerformDelayedLoad returns at once until a loader
        /// clears IsLoaded.
        /// </summary>
        protected ModelObject()
        {
            DelayLoad = false;
            IsLoaded = true;
            IsExternal = false;
            LoadingExternal = false;

            // Registers the type once in the shared map. Racing constructors can only write the
            // same false value.
            if (!typesPreloaded.ContainsKey(GetType()))
            {
                typesPreloaded[GetType()] = false;
            }
        }

        #endregion

        #region properties

        /// <summary>
        /// an aggregated list of all the current modifications
        /// of this instance - including requests for which there is
        /// no explicit recorded modification at the object level
        /// but at the level of a property inside PropertyBucket
        /// make sure to override this in derived classes that
        /// use a custom modification tracking via _modificationReasons
        /// </summary>
        protected virtual ReadOnlyDictionary<string, Modification> ModificationReasons
        {
            get
            {
                if (_modificationReasonsReadOnly == null)
                {
                    _modificationReasonsReadOnly = new ReadOnlyDictionary<string, Modification>(_modificationReasons);
                }
                return _modificationReasonsReadOnly;
            }
        }

        // receivers for possible notifications from inside the instance

        protected internal IList<IModificationListener> ModificationListeners
        {
            get { return _modificationListeners; }
        }

        internal string DelayLoadXml { get; set; }

        /// <summary>
        /// Determines whether the underlying document is still having pending
        /// modifications that have not been persisted for this object.
        /// 
        /// If this property is set externally, no notifications are send 
        /// but the existing modification list is - thus - cleared.
        /// Setting this to false is, thus, sufficient to create a 
        /// virtually un-modified object.
        /// </summary>
        internal virtual bool HasModifications
        {
            get { return _modificationReasons.Count > 0; }
            set
            {
                // Setting true does nothing; setting false drops all recorded reasons without
                // notifying anyone.
                if (!value)
                {
                    _modificationReasons.Clear();
                }
            }
        }

        internal bool IsExternal { get; set; }

        /// <summary>
        /// This is just another name for IsExternal.
        /// </summary>
        protected bool SaveInSeparateStream
        {
            get
            {
                return IsExternal;
            }
            set
            {
                IsExternal = value;
            }
        }

        internal bool LoadingExternal { get; set; }

        private IModelObjectSerializer _serializer;

        internal bool IsLoaded { get; set; }

        internal bool DelayLoad { get; set; }

        internal string ExternalLoadPath
        {
            get { return _externalLoadPath; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new InvalidOperationException("External path must not be empty!");
                }
                _externalLoadPath = value;
            }
        }

        internal int? _version;

        private int? _xmlVersion;

        /// <summary>
        /// the version of the model object can be set explicitly
        /// or serialized from the implicitly stored xml version.
        /// the explicitly stored version overwrites any implicit version
        /// information
        /// </summary>
        internal int? Version
        {
            get
            {
                // An explicit version wins; otherwise the version read from or set as xml version
                // is used.
                if (_version == null)
                {
                    return XmlVersion;
                }
                return _version;
            }
            set
            {
                // Also pushes the value through XmlVersion into the serializer, so both stay
                // aligned.
                _version = value;
                XmlVersion = value;
            }
        }


        internal int? XmlVersion
        {
            get { return _xmlVersion; }
            set
            {
                _xmlVersion = value;
                // The serializer's version mirrors this object's xml version whenever a serializer
                // is attached.
                if (_serializer != null)
                {
                    if (_serializer.XmlVersion != _xmlVersion)
                    {
                        _serializer.XmlVersion = _xmlVersion;
                    }
                }
            }
        }

        internal IModelObjectSerializer Serializer
        {
            get
            {
                return _serializer;
            }
            // If only one side has a version, the other side takes it. If both have one, the
            // serializer's version wins because of the final check. Example: object 5 and
            // serializer 4 leaves the object at 4; object 5 and serializer null sets the
            // serializer to 5.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value", "The serializer for the ModelObject cannot be set to null.");
                }
                _serializer = value;
                if (XmlVersion == null)
                {
                    // set xmlversion from serializer 
                    if (_serializer.XmlVersion != null)
                    {
                        XmlVersion = _serializer.XmlVersion;
                    }
                }
                else
                {
                    // the xmlversion overwrites the serializer's version
                    if (_serializer.XmlVersion == null)
                    {
                        _serializer.XmlVersion = XmlVersion;
                    }
                }

                if (_serializer.XmlVersion != Version)
                {
                    XmlVersion = _serializer.XmlVersion;
                }
            }
        }

        #endregion

        #region virtual Member hooks

        protected virtual void BeforeDeserialization()
        {

        }

        protected virtual void AfterDeserialization()
        {
            // Changes made by property setters while reading must not count as modifications.
            _modificationReasons.Clear();
        }

        protected virtual void BeforeSerialization()
        {

        }

        protected virtual void AfterSerialization()
        {

        }
        #endregion

        public override string ToString()
        {
            return this.GetType().Name;
        }

        protected void TrackModifications(IModificationSubject subject)
        {
            if (this == null)
            {
                throw new InvalidOperationException("This object must implement INotificationListener to be able to be notified of changes to IModificationSubjects");
            }
            if (subject != null)
            {
                // Removing first keeps a subject whose add does not check for duplicates from
                // holding this listener twice.
                StopTrackingModifications(subject);
                subject.AddModificationListener(this);
            }
        }

        protected void StopTrackingModifications(IModificationSubject subject)
        {
            if (this == null)
            {
                throw new InvalidOperationException("This object must implement INotificationListener to be able to be notified of changes to IModificationSubjects");
            }
            if (subject != null)
            {
                subject.RemoveModificationListener(this);
            }
        }

        protected void TrackModifications(IEnumerable<IModificationSubject> subjects)
        {
            if (this == null)
            {
                throw new InvalidOperationException("This object must implement INotificationListener to be able to be notified of changes to IModificationSubjects");
            }
            if (subjects != null)
            {
                // The sequence is enumerated twice, so a lazy sequence is evaluated twice.
                StopTrackingModifications(subjects); // just to make sure we aren't subscribing twice
                foreach (IModificationSubject subject in subjects)
                {
                    subject.AddModificationListener(this);
                }
            }
        }

        protected void StopTrackingModifications(IEnumerable<IModificationSubject> subjects)
        {
            if (this == null)
            {
                throw new InvalidOperationException("This object must implement INotificationListener to be able to be notified of changes to IModificationSubjects");
            }
            if (subjects != null)
            {
                foreach (IModificationSubject subject in subjects)
                {
                    subject.RemoveModificationListener(this);
                }
            }
        }

        internal static T LoadFromFile<T>(string fileName, ModelObjectSerializer<T> serializer)
            where T : ModelObject, new()
        {
            // FileShare.Read lets other readers open the file meanwhile.
            using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return LoadFromStream(fs, serializer);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters", Justification = "The Serializer must be of the same type as T - always")]
        internal static T LoadFromStream<T>(Stream stream, ModelObjectSerializer<T> serializer) where
            T : ModelObject, new()
        {
            // A null stream yields a default-constructed object. A non-null stream is disposed
            // here, even though the caller owns it.
            T obj = new T();
            if (stream != null)
            {
                using (stream)
                {
                    ReadXmlFromStream(stream, serializer, obj);
                }
            }
            return obj;
        }

        internal static void ReadXmlFromStream<T>(
            Stream stream, ModelObjectSerializer<T> serializer, T obj) where T : ModelObject, new()
        {
            using (XmlReader reader = SerializationHelper.CreateReaderForStream(stream))
            {
                // Must be set before ReadXml, which passes this.Serializer on to deserialization.
                obj.Serializer = serializer;
                ((IXmlSerializable)obj).ReadXml(reader);
            }
        }

        /// <summary>
        /// return default path when no path is given when writing something to disk!
        /// </summary>
        /// <param name="mo"></param>
        /// <returns></returns>
        private static string GetDefaultStoragePath(ModelObject mo)
        {
            // By default this is the type name, so instances of the same type share a tag unless
            // GetStorageTag is overridden.
            return mo.GetStorageTag();
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Allows override easily")]
        public virtual string GetShortTypeString()
        {
            return TypesRegistry.TypeToShortType(GetType().FullName);
        }

        internal static T Load<T>(IModelObjectSerializer serializer) where T : ModelObject, new()
        {
            if (serializer == null)
            {
                throw new ArgumentNullException("serializer", "serializer must not be null!");
            }
            if (serializer.StreamProvider == null)
            {
                throw new ArgumentNullException("serializer", "serializer must have a stream provider!");
            }
            // The stream provider is disposed when loading ends, so the serializer's provider
            // cannot be reused after Load.
            using (serializer.StreamProvider)
            {
                T obj = new T();
                string loadpath = GetDefaultStoragePath(obj);
                using (Stream stream = serializer.StreamProvider.GetReadStream(loadpath, null, null))
                {
                    obj.Serializer = serializer;
                    // Throws InvalidCastException unless the serializer is a
                    // ModelObjectSerializer<T>.
                    ReadXmlFromStream(stream, (ModelObjectSerializer<T>)serializer, obj);
                }
                return obj;
            }
        }

        internal void SaveWithSerializer(IModelObjectSerializer serializer, bool persist)
        {
            if (serializer == null)
            {
                throw new ArgumentNullException("serializer", "serializer must not be null!");
            }
            // The destination comes from this object's current Serializer, which must already be
            // set, not from the parameter.
            var destStream = Serializer.StreamProvider.GetWriteStream(this);
            // Both flags are set only for the duration of this Serialize call.
            serializer.KeepProviderAlive = true;
            serializer.IsUpdating = true;
            serializer.Serialize(destStream, this, persist);
            serializer.IsUpdating = false;
            serializer.KeepProviderAlive = false;
        }

        public static void SaveToLocalStream(ModelObject obj, Stream stream)
        {
            // Replaces the object's serializer with a fresh one for good. Persist is false, so no
            // provider streams are persisted.
            var mos = ModelObjectSerializer.CreateFor(obj);
            mos.IsUpdating = true;
            obj.Serializer = mos;
            mos.Serialize(stream, obj, false);
            mos.IsUpdating = false;
        }


        #region IXmlSerializable Members

        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "It would be a mistake to override this interface implementation on a derived type or even to call into this code.")]
        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "It would be a mistake to override this interface implementation on a derived type or even to call into this code.")]
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // Hooks wrap the read. Clearing modifications before AfterDeserialization drops those
            // raised by setters during reading.
            this.BeforeDeserialization();
            SerializationHelper.DeserializeModelObject(reader, this, this.Properties, this.Serializer);
            this.HasModifications = false;
            this.AfterDeserialization();
        }

        public static Type TypeFromCache(string type)
        {
            return TypesRegistry.TypeFromCache(type);
        }

        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "It would be a mistake to override this interface implementation on a derived type or even to call into this code.")]
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            if (writer == null) return;
            BeforeSerialization();
            // Snapshot of the keys, so values can change while writing.
            string[] keys = Properties.Keys.ToArray<string>(); // make sure you can change values in the collection

            // Only an explicit version is written as an attribute. An implicit one is only synced
            // into the serializer.
            if (_version != null) // we have an explicit version!
            {
                // make sure xml and output are consistent with each other
                writer.WriteAttributeString("version", ((int)Version).ToString(CultureInfo.InvariantCulture));
                Serializer.XmlVersion = Version;
            }
            else
            {
                if (Version != Serializer.XmlVersion)
                {
                    Serializer.XmlVersion = Version;
                }
            }

            for (int i = 0; i < Properties.Count; ++i)
            {
                object value = null;

                // While updating, a delayed property that was never loaded keeps a null value, so
                // it is not loaded just to be written.
                if (!Serializer.IsUpdating || !Properties[keys[i]].IsDelayed || Properties[keys[i]].DelayLoadPerformed)
                {
                    // only waste memory if we are not updating or we believe that it might already by delay loaded
                    value = Properties[keys[i]].Value;
                }
                IStorageValueConverter converter = Properties[keys[i]].Converter;

                if (converter != null)
                {
                    // Drops converters newer than this object's version. Example: introduced 3 and
                    // Version 2 drops it; with no version, only converters with 0 are kept.
                    if (((converter.VersionIntroduced > Version) && (Version != null))
                        || ((converter.VersionIntroduced > 0) && (Version == null)))
                    {
                        converter = null;
                    }
                }
                string tag = SerializationHelper.WriteObject(writer,
                    Properties[keys[i]].Name,
                    value,
                    this,
                    Properties[keys[i]].Type,
                    false,
                    Serializer,
                    converter);
                // A null tag leaves the property's previous tag in place.
                if (tag != null)
                {
                    Properties[keys[i]].Tag = tag;
                }
            }
            // Leaves the serializer at this object's version after all properties are written.
            if (Version != Serializer.XmlVersion)
            {
                Serializer.XmlVersion = Version;
            }
            AfterSerialization();
        }




        #endregion

        #region IModificationSubject Members

        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "It would be a mistake to override this interface implementation on a derived type or even to call into this code without casting to the interface.")]
        void IModificationSubject.AddModificationListener(IModificationListener listener)
        {
            // A listener is registered at most once.
            if (!_modificationListeners.Contains(listener))
            {
                _modificationListeners.Add(listener);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "It would be a mistake to override this interface implementation on a derived type or even to call into this code without casting to the interface.")]
        void IModificationSubject.RemoveModificationListener(IModificationListener listener)
        {
            _modificationListeners.Remove(listener);
        }

        protected override void OnModification(string propertyName, object propertyValueNew, ModificationType modificationType, object propertyValueOld)
        {
            // Property bucket changes are reported with this object as the subject.
            NotifyModification(this, propertyName, propertyValueNew, modificationType, propertyValueOld);
        }

        #endregion

        #region IStoreable Members

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "It is easier to override methods then properties")]
        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "We want to hide this from external interface; derived types should not call this method")]
        string IStoreable.GetStorageTag()
        {
            return GetStorageTag();
        }
        #endregion

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "It is easier to override methods then properties")]
        internal virtual string GetStorageTag()
        {
            return GetType().Name;
        }


        /// <summary>
        /// creates the action that loads the value of a delay loaded property
        /// from the storage and closes the stream provider afterwards
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        internal override Action CreateLoadAction(PropertyBucket.PropertyItem p)
        {
            // Serializer is read when the action runs, not when it is created. The provider is
            // closed after every load.
            Action loadAction = () =>
            {
                p.Value = p.Converter.ReadFromStorage(GetStorageTag(), Serializer.StreamProvider);
                Serializer.StreamProvider.Close();
            };
            return loadAction;
        }

        /// <summary>
        /// remember name of xml file for every delayload enabled property
        /// </summary>
        /// <param name="sourceObject"></param>
        protected void copyDelayLoadedProperties(PropertyBucket sourceObject)
        {
            if (sourceObject == null)
            {
                return;
            }


            foreach (var otherPi in sourceObject.Properties.Values)
            {
                // Only delayed properties are copied, and without values. Their load actions read
                // from this object's tag and serializer.
                if (otherPi.IsDelayed || (otherPi.Converter != null && otherPi.Converter.IsDelayed))
                {
                    // for every property that is marked as being delayloaded generate
                    // a new property with proper coverters now
                    var newPI = new PropertyItem();
                    newPI.Name = otherPi.Name;
                    newPI.Converter = otherPi.Converter;
                    newPI.IsDelayed = otherPi.IsDelayed;
                    newPI.Type = otherPi.Type;

                    newPI.LoadAction = () =>
                    {
                        newPI.Value = newPI.Converter.ReadFromStorage(GetStorageTag(), Serializer.StreamProvider);
                        Serializer.StreamProvider.Close();
                    };

                    // remember this is a converter based, delayload handled property!
                    Properties.Add(otherPi.Name, newPI);
                }
            }

        }

        /// <summary>
        /// Static, so it is shared by all instances and threads.
        /// </summary>
        static private ConcurrentDictionary<Type, bool> typesPreloaded = new ConcurrentDictionary<Type, bool>();



        protected override void PerformDelayedLoad()
        {
            if (IsLoaded)
            {
                return;
            }

            // With an external path but no provider yet, IsLoaded stays false, so a later call
            // tries again.
            if (!string.IsNullOrEmpty(_externalLoadPath))
            {
                // if there is no serializer defined at this point, we just can't load our data yet
                if (Serializer == null || Serializer.StreamProvider == null)
                {
                    return;
                }
            }

            // Stored xml takes precedence over the external path.
            if (!IsLoaded && DelayLoadXml != null)
            {
                // standard delay load; materialize test case by using serialization to load
                // the object from disk
                loadDelayLoadedFromStoredXml();
            }
            else if (!IsLoaded && _externalLoadPath != null)
            {
                // fallback check: if no external path is set we have no idea where to load data from!
                loadFromExternal();
            }
        }

        /// <summary>
        /// Deserializes object from XML that was remembered from previous serialization.
        /// </summary>
        private void loadDelayLoadedFromStoredXml()
        {
            using (StringReader sr = new StringReader(DelayLoadXml))
            using (XmlTextReader reader = new XmlTextReader(sr))
            {
                // Stops the reader from resolving external resources.
                reader.XmlResolver = null;
                // first call IsStartElement to move from XmlDeclaration to RootElement in XmlReader
                reader.IsStartElement();
                ((IXmlSerializable)this).ReadXml(reader);
            }
            // If ReadXml throws, IsLoaded stays false and the next access tries again.
            IsLoaded = true;
        }

        private void loadFromExternal()
        {
            // load external information 
            if (IsExternal && !string.IsNullOrEmpty(_externalLoadPath))
            {
                XmlReader extReader = SerializationHelper.CreateReaderForStream(
                    Serializer.StreamProvider.GetReadStream(_externalLoadPath, null, null));
                try
                {
                    // Reset in finally, so the flag is true only while this read runs.
                    LoadingExternal = true;
                    ((IXmlSerializable)this).ReadXml(extReader);
                }
                finally
                {
                    extReader.Dispose();
                    LoadingExternal = false;
                }

                // The provider is closed only after a successful read.
                IsLoaded = true;
                // external stream provider needs to be closed after reading (!)
                Serializer.StreamProvider.Close();
            }
        }


        internal virtual List<DtoDocumentAudit> InternalGetDocumentAudits(Guid ownerDocumentID)
        {
            return null;
        }


        /// <summary>
        /// the current object should bubble no further.
        /// this method is used to check for this condition
        /// before calls to the delegates
        /// </summary>
        /// <returns>
        /// true to stop bubbling
        /// </returns>
        protected virtual bool StopModificationBubbling()
        {
            return false;
        }

        protected void NotifyModification(IModificationSubject subject, string propertyName, object propertyValueNew, ModificationType modificationType = ModificationType.PropertyChanged, object propertyValueOld = null)
        {
            if (subject == null)
            {
                throw new ArgumentNullException("subject", "subject cannot be null");
            }

            // Loads first, because a later load runs ReadXml, which clears the reasons and would
            // lose this modification.
            PerformDelayedLoad();

            // A MIVONEXDocument counts as having a listener even with none registered.
            bool hasListener = _modificationListeners.Count > 0 || this is MIVONEXDocument;

            if (modificationType == ModificationType.PropertyChanged)
            {
                // A change from default to non-default counts as creation, and the reverse as
                // removal. Example: an int going 0 to 5 is PropertyCreated, and 5 to 0 is
                // PropertyRemoved.
                if (isDefaultPropertyValue(propertyValueOld) && !isDefaultPropertyValue(propertyValueNew))
                {
                    // special case, this is the creation of a property: since we can't have a getter set the subject's property set flag,
                    // we change it here;
                    modificationType = ModificationType.PropertyCreated;
                }
                else if (!isDefaultPropertyValue(propertyValueOld) && isDefaultPropertyValue(propertyValueNew))
                {
                    // special case, this is a clearing of a property: same reason as before
                    modificationType = ModificationType.PropertyRemoved;
                }
            }

            // The key is "Subject#Property". Item changes append the item's value string, so each
            // item gets its own entry, e.g. "Chapter#Pages#3".
            string modificationKey = string.Format("{0}#{1}", subject.ToString(), propertyName);
            if (modificationType == ModificationType.ItemAdded || modificationType == ModificationType.ItemDeleted || modificationType == ModificationType.ItemMoved)
            {
                modificationKey = string.Format("{0}#{1}", modificationKey, getPropertyValue(propertyValueNew));
            }
            // Listeners are notified while this lock is held, so a chain of model objects takes
            // each lock in turn.
            lock (_modificationReasons)
            {
                // A new entry records the old value. Later changes keep that original value and
                // only update the new value, time and type.
                if (!_modificationReasons.ContainsKey(modificationKey))
                {
                    string oldPropertyValueString = getPropertyValue(propertyValueOld);
                    string propertyNewValueString = getPropertyValue(propertyValueNew);

                    Modification m = new Modification()
                    {
                        Subject = subject,
                        PropertyName = propertyName,
                        OriginalValue = oldPropertyValueString,
                        PropertyValue = propertyNewValueString,
                        Type = modificationType,
                        TimeStamp = DateTime.UtcNow,
                        HasListener = hasListener
                    };

                    _modificationReasons.Add(modificationKey, m);
                }
                else
                {
                    // modification key already has an entry!
                    // if its empty, well just use the new data
                    // if not - well this is complicated!
                    string propertyNewValueString = getPropertyValue(propertyValueNew);
                    Modification existingModification = _modificationReasons[modificationKey];
                    existingModification.PropertyValue = propertyNewValueString;
                    existingModification.TimeStamp = DateTime.UtcNow;
                    existingModification.HasListener = hasListener;

                    // Add followed by delete, and create followed by remove, cancel out. Create
                    // followed by change stays a creation.
                    if (existingModification.Type == ModificationType.ItemAdded && modificationType == ModificationType.ItemDeleted)
                    {
                        // ignore this item, as it has been added and deleted!
                        _modificationReasons.Remove(modificationKey);
                    }
                    else if (existingModification.Type == ModificationType.PropertyCreated && modificationType == ModificationType.PropertyRemoved)
                    {
                        // ignore this item, as it has been added and deleted!
                        _modificationReasons.Remove(modificationKey);
                    }
                    else if (existingModification.Type == ModificationType.PropertyCreated && modificationType == ModificationType.PropertyChanged)
                    {
                        // do nothing, the property stays created!
                    }
                    else
                    {
                        // store the new modification
                        existingModification.Type = modificationType;
                    }
                }
                foreach (var receiver in _modificationListeners)
                {
                    // Checked for every receiver, so an override can stop bubbling partway through
                    // the list.
                    if (!StopModificationBubbling())
                    {
                        // Model objects get the type and old value. Other listeners get the
                        // three-argument form.
                        var modelReceiver = receiver as ModelObject;
                        if (modelReceiver != null)
                        {
                            modelReceiver.NotifyModification(subject, propertyName, propertyValueNew, modificationType, propertyValueOld);
                        }
                        else
                        {
                            receiver.NotifyModification(subject, propertyName, propertyValueNew);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Default values become "[Empty]", value types use Convert.ToString with the current
        /// culture, lists become "List", and anything else uses ToString.
        /// </summary>
        private static string getPropertyValue(object propertyValue)
        {
            if (isDefaultPropertyValue(propertyValue))
            {
                return "[Empty]";
            }
            if (propertyValue.GetType().IsValueType)
            {
                return Convert.ToString(propertyValue);
            }
            if (propertyValue is IList)
            {
                return "List";
            }
            return propertyValue.ToString();
        }

        private static bool isDefaultPropertyValue(object propertyValue)
        {
            if (propertyValue == null)
            {
                return true;
            }

            Type t = propertyValue.GetType();

            // Value types count as default when they equal a new instance, e.g. 0, false or
            // Guid.Empty.
            if (t.IsValueType)
            {
                return propertyValue.Equals(Activator.CreateInstance(t));
            }
            return propertyValue == null;
        }

        #region IModificationListener Members
        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "subclasses may or may not want to override this..")]
        void IModificationListener.NotifyModification(IModificationSubject subject, string propertyName, object propertyValue)
        {
            // There is no old value here, so a non-default new value is recorded as
            // PropertyCreated.
            NotifyModification(subject, propertyName, propertyValue, ModificationType.PropertyChanged);
        }

        #endregion
    }
}
