using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using MIVONEX.Common.Interfaces.Document.Modification;

namespace MIVONEX.RT.API.Document.Model
{
    /// <summary>
    /// Stores the values of the properties of a model object by property name,
    /// together with their change flags, storage tags, storage converters and delayed loading.
    /// </summary>
    public abstract class PropertyBucket
    {
        private readonly Dictionary<string, PropertyItem> _properties = new Dictionary<string, PropertyItem>();

        /// <summary>
        /// Lets PerformDelayedLoad call GetValue, SetValue or RemoveValue without running itself
        /// again.
        /// </summary>
        private bool _performingDelayedLoad;

        /// <summary>
        /// The stored properties by property name.
        /// </summary>
        internal Dictionary<string, PropertyItem> Properties
        {
            get { return _properties; }
        }

        /// <summary>
        /// Gets the value of a property, loading it first if its loading was delayed.
        /// </summary>
        internal T GetValue<T>([CallerMemberName] string propertyName = null)
        {
            // The object's delayed load runs before the lookup, so values it sets are found.
            ensureLoaded();
            PropertyItem item;
            if (!_properties.TryGetValue(propertyName, out item))
            {
                // A missing property yields default(T) and creates no item.
                return default(T);
            }

            // Taken before reading Value, because that read may run the load action and set
            // DelayLoadPerformed.
            bool wasLoaded = isLoaded(item);
            if (!wasLoaded && item.LoadAction == null)
            {
                item.LoadAction = CreateLoadAction(item);
            }
            object value = item.Value;
            if (!wasLoaded)
            {
                // Raised only by the read that found the value unloaded.
                PropertyLoaded(propertyName);
            }
            // A stored null yields default(T), e.g. 0 for int. A value of another type makes the
            // cast throw.
            return value == null ? default(T) : (T)value;
        }

        /// <summary>
        /// Sets the value of a property and notifies the modification.
        /// </summary>
        /// <returns>True when the value changed.</returns>
        internal bool SetValue<T>(string propertyName, T value)
        {
            return setValue(propertyName, value, true);
        }

        /// <summary>
        /// Sets the value of the calling property.
        /// </summary>
        /// <returns>True when the value changed.</returns>
        internal bool SetValue<T>(T value, [CallerMemberName] string propertyName = null, bool notify = true)
        {
            return setValue(propertyName, value, notify);
        }

        /// <summary>
        /// Sets the value of a property without notifying a modification.
        /// </summary>
        internal bool SetValueNoNotify<T>(string propertyName, T value)
        {
            return setValue(propertyName, value, false);
        }

        /// <summary>
        /// Removes a property from the bucket.
        /// </summary>
        internal bool RemoveValue(string propertyName)
        {
            ensureLoaded();
            PropertyItem item;
            if (!_properties.TryGetValue(propertyName, out item))
            {
                return false;
            }
            _properties.Remove(propertyName);
            // A delayed value that was never loaded is removed silently. Its load action never
            // runs.
            if (isLoaded(item) && item.Value != null)
            {
                OnModification(propertyName, null, ModificationType.PropertyRemoved, item.Value);
            }
            return true;
        }

        /// <summary>
        /// Gets whether the value of a property is present and loaded.
        /// </summary>
        internal bool GetIsLoaded(string propertyName)
        {
            PropertyItem item;
            // Checking does not load a delayed value.
            return _properties.TryGetValue(propertyName, out item) && isLoaded(item);
        }

        /// <summary>
        /// Gets whether the value of a property was changed.
        /// </summary>
        internal bool GetIsChanged(string propertyName)
        {
            PropertyItem item;
            return _properties.TryGetValue(propertyName, out item) && item.IsChanged;
        }

        /// <summary>
        /// Sets or clears the change flag of a property.
        /// </summary>
        internal void SetIsChanged(string propertyName, bool isChanged = true)
        {
            PropertyItem item;
            if (_properties.TryGetValue(propertyName, out item))
            {
                item.IsChanged = isChanged;
            }
        }

        /// <summary>
        /// Gets the storage tag of the property the expression names.
        /// </summary>
        internal string GetTag<T>(Expression<Func<T>> property)
        {
            PropertyItem item;
            return _properties.TryGetValue(getPropertyName(property), out item) ? item.Tag : null;
        }

        /// <summary>
        /// Sets the storage tag of the property the expression names.
        /// </summary>
        internal void SetTag<T>(Expression<Func<T>> property, string tag)
        {
            // Creates the item if absent, so a tag can be set before any value.
            getOrCreateItem(getPropertyName(property), typeof(T)).Tag = tag;
        }

        /// <summary>
        /// Finds the storage converter attribute of a property of the object.
        /// </summary>
        internal static StorageConverterAttribute TryFindConverterAttribute(PropertyBucket obj, string propertyName)
        {
            // Looks up the first public or non-public instance property with that name. The
            // attribute is inherited.
            PropertyInfo property = obj.GetType()
                .GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(p => p.Name == propertyName);
            return property == null ? null : property.GetCustomAttribute<StorageConverterAttribute>(true);
        }

        /// <summary>
        /// Called when the value of a property changed.
        /// </summary>
        protected abstract void OnModification(string propertyName, object propertyValueNew, ModificationType modificationType, object propertyValueOld);

        /// <summary>
        /// Loads the object itself if its loading was delayed.
        /// </summary>
        protected abstract void PerformDelayedLoad();

        /// <summary>
        /// Creates the action that loads the value of a delayed property from the storage.
        /// </summary>
        internal abstract Action CreateLoadAction(PropertyItem p);

        /// <summary>
        /// Called after the delayed value of a property was loaded.
        /// </summary>
        protected virtual void PropertyLoaded(string propertyName)
        {
        }

        private bool setValue<T>(string propertyName, T value, bool notify)
        {
            ensureLoaded();
            PropertyItem item = getOrCreateItem(propertyName, typeof(T));
            // An unloaded delayed value counts as null, so it is replaced without ever being
            // loaded.
            object oldValue = isLoaded(item) ? item.Value : null;
            item.Value = value;
            // Records the runtime type and falls back to T for null. For example,
            // SetValue<object>("x", 5) records Int32.
            item.Type = value == null ? typeof(T) : value.GetType();
            if (item.IsDelayed)
            {
                // Stops a later read from loading the stored value over the one just set.
                item.DelayLoadPerformed = true;
            }
            // An equal value is still stored and its Type updated, but the call reports no change,
            // does not notify and leaves IsChanged alone.
            if (Equals(oldValue, value))
            {
                return false;
            }
            // Without notify the value changes and true is returned, but IsChanged is not set.
            if (notify)
            {
                item.IsChanged = true;
                OnModification(propertyName, value, ModificationType.PropertyChanged, oldValue);
            }
            return true;
        }

        private PropertyItem getOrCreateItem(string propertyName, Type type)
        {
            PropertyItem item;
            if (!_properties.TryGetValue(propertyName, out item))
            {
                // The converter attribute is read only once, when the item is created.
                StorageConverterAttribute attribute = TryFindConverterAttribute(this, propertyName);
                item = new PropertyItem
                {
                    Name = propertyName,
                    Type = type,
                    Converter = attribute == null ? null : attribute.Converter,
                    IsDelayed = attribute != null && attribute.IsDelayed
                };
                _properties.Add(propertyName, item);
            }
            return item;
        }

        private void ensureLoaded()
        {
            if (_performingDelayedLoad)
            {
                return;
            }
            // Cleared in finally so an exception in PerformDelayedLoad does not leave the guard
            // set. This runs on every get, set and remove.
            _performingDelayedLoad = true;
            try
            {
                PerformDelayedLoad();
            }
            finally
            {
                _performingDelayedLoad = false;
            }
        }

        private static bool isLoaded(PropertyItem item)
        {
            // A property that is not delayed always counts as loaded.
            return !item.IsDelayed || item.DelayLoadPerformed;
        }

        private static string getPropertyName<T>(Expression<Func<T>> property)
        {
            // The expression body must be a member access, e.g. () => Foo gives "Foo". Anything
            // else makes this cast throw.
            return ((MemberExpression)property.Body).Member.Name;
        }

        /// <summary>
        /// The value of one property and how it is stored.
        /// </summary>
        internal class PropertyItem
        {
            private object _value;

            /// <summary>
            /// The property name.
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// The value; reading it runs the load action of a delayed property that is not loaded yet.
            /// </summary>
            public object Value
            {
                get
                {
                    // Without a LoadAction the stored value is returned and the item stays
                    // unloaded.
                    if (IsDelayed && !DelayLoadPerformed && LoadAction != null)
                    {
                        LoadAction();
                        // Set only after the action returns, so a throwing load is retried on the
                        // next read.
                        DelayLoadPerformed = true;
                    }
                    return _value;
                }
                set { _value = value; }
            }

            /// <summary>
            /// The converter that stores the value, if any.
            /// </summary>
            public IStorageValueConverter Converter { get; set; }

            /// <summary>
            /// The type written for the value.
            /// </summary>
            public Type Type { get; set; }

            /// <summary>
            /// The storage tag the value was saved under.
            /// </summary>
            public string Tag { get; set; }

            /// <summary>
            /// Whether the value is loaded on first access.
            /// </summary>
            public bool IsDelayed { get; set; }

            /// <summary>
            /// Whether the delayed value was loaded.
            /// </summary>
            public bool DelayLoadPerformed { get; set; }

            /// <summary>
            /// Loads the delayed value.
            /// </summary>
            public Action LoadAction { get; set; }

            /// <summary>
            /// Whether the value was changed.
            /// </summary>
            public bool IsChanged { get; set; }

            /// <summary>
            /// Drops the loaded value so that the next access loads it again.
            /// </summary>
            public void Reset()
            {
                _value = null;
                // This makes even a property that was never delayed load again. Its existing
                // LoadAction is kept and reruns on the next read.
                IsDelayed = true;
                DelayLoadPerformed = false;
            }
        }
    }
}
