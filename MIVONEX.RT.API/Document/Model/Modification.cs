/*
 * Holds one tracked change as ModelObject.NotifyModification records it, keyed by subject and
 * property, with Type, PropertyValue and TimeStamp updated on later changes to the same key, and
 * renders it as display text.
 */
using System;
using MIVONEX.Common.Interfaces.Document.Modification;

namespace MIVONEX.RT.API.Document.Model
{
    public class Modification
    {
        public Modification()
        {
        }

        public IModificationSubject Subject { get; set; }
        
        public string PropertyName { get; set; }

        /// <summary>
        /// Values are stored as text, with "[Empty]" for null or default values and "List" for
        /// lists.
        /// </summary>
        public string OriginalValue { get; set; }

        public string PropertyValue { get; set; }

        public ModificationType Type { get; set; }

        public DateTime TimeStamp { get; set; }

        public bool HasListener { get; set; }

        public string ModificationValueText
        {
            get
            {
                switch (Type)
                {
                    case ModificationType.PropertyChanged:
                        // For example a property going from unset to 5 shows "[Empty] -> 5".
                        return string.Format("{0} -> {1}", OriginalValue, PropertyValue);
                    case ModificationType.PropertyCreated:
                    case ModificationType.PropertyRemoved:
                    case ModificationType.ItemAdded:
                    case ModificationType.ItemDeleted:
                    case ModificationType.ItemMoved:
                        return PropertyValue;
                }
                // Any Type not listed gives an empty string, as in ModificationTypeText.
                return "";
            }
        }

        public string ModificationTypeText
        {
            get
            {
                switch (Type)
                {
                    case ModificationType.PropertyChanged:
                        return "Value Changed";
                    case ModificationType.PropertyCreated:
                        return "Value Set";
                    case ModificationType.PropertyRemoved:
                        return "Value Cleared";
                    case ModificationType.ItemAdded:
                        return "Added";
                    case ModificationType.ItemDeleted:
                        return "Removed";
                    case ModificationType.ItemMoved:
                        return "Moved";
                }
                return "";
            }
        }
    }
}
