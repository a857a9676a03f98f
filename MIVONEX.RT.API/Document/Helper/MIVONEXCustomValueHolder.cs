using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;
using MIVONEX.RT.API.Document.Model;
using MIVONEX.Common.Interfaces.Document.Modification;

namespace MIVONEX.RT.API.Document.Helper
{
    /// <summary>
    /// Represents an object that can have GSDocument document-specific custom values (public to be serializable).
    /// </summary>
    public abstract class MIVONEXCustomValueHolder : MIVONEXCustomExtension
    {
        /// <summary>
        /// Replacing the list detaches tracking from the old one, and the new one is tracked only
        /// when SetValue reports a change.
        /// </summary>
        internal List<MIVONEXCustomValue> internalCustomValues
        {
            get { return GetValue<List<MIVONEXCustomValue>>("internalCustomValues"); }
            set
            {
                if (internalCustomValues != null)
                {
                    StopTrackingModifications(internalCustomValues);
                }

                if (SetValue("internalCustomValues", value))
                {
                    TrackModifications(value);
                }
            }
        }

        /// <summary>
        /// Gets a readonly collection of document custom values.
        /// </summary>
        /// <value>
        /// The document custom values.
        /// </value>
        public ReadOnlyCollection<MIVONEXCustomValue> CustomValues => internalCustomValues.AsReadOnly();

        /// <summary>
        /// Adds a new custom value. Throws ArgumentException if the name already exists and failIfExist is true.
        /// </summary>
        /// <param name="name">The name of the custom value.</param>
        /// <param name="value">The value of the custom value.</param>
        /// <param name="failIfExist">Should fail if exists?</param>
        /// <exception cref="System.ArgumentException">
        /// </exception>
        /// <returns>the custom value</returns>
        public MIVONEXCustomValue AddCustomValue(string name, string value, bool failIfExist)
        {
            // A null value is rejected below, but an empty string is accepted.
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException(@"The custom value must have a name", nameof(name));
            }

            if (value == null)
            {
                throw new ArgumentException(string.Format("The custom value with the name {0} must have a value", name), nameof(value));
            }

            // Names match case-insensitively under the current culture, so the same pair of names
            // can match or not depending on the thread culture.
            var existing = internalCustomValues.FirstOrDefault(cv => cv.Key.Equals(name, StringComparison.CurrentCultureIgnoreCase));
            if (existing != null)
            {
                if (failIfExist)
                {
                    throw new ArgumentException(string.Format("The custom value with the name {0} already exists in collection", name));
                }

                // Overwriting keeps the stored key's casing and raises no ItemAdded notification.
                existing.Value = value;
                return existing;
            }
            else
            {
                var cv = new MIVONEXCustomValue();
                cv.init(name, value);

                internalCustomValues.Add(cv);
                // The new value is tracked before listeners hear of it, so they see a fully wired
                // item.
                TrackModifications(cv);
                NotifyModification(this, "CustomValues", cv, ModificationType.ItemAdded);

                return cv;
            }
        }

        /// <summary>
        /// Loads a custom value. returns null if the name is not found.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>custom value</returns>
        public string LoadCustomValue(string name)
        {
            // An invalid name returns null instead of throwing, so callers cannot tell it apart
            // from a missing name.
            if (string.IsNullOrWhiteSpace(name))
            {
                return null;
            }

            var cv = internalCustomValues.FirstOrDefault(c => c.Key.Equals(name, StringComparison.CurrentCultureIgnoreCase));

            if (cv == null)
            {
                return null;
            }

            return cv.Value;
        }

        /// <summary>
        /// Removes a custom value.
        /// </summary>
        /// <param name="name">The name.</param>
        public void RemoveCustomValue(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return;
            }

            var existing = internalCustomValues.FirstOrDefault(cv => cv.Key.Equals(name, StringComparison.CurrentCultureIgnoreCase));
            if (existing != null)
            {
                // Only the first case-insensitive match is removed; tracking stops before the
                // ItemDeleted notification.
                internalCustomValues.Remove(existing);
                StopTrackingModifications(existing);
                NotifyModification(this, "CustomValues", existing, ModificationType.ItemDeleted);
            }
        }
    }
}
