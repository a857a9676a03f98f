/*
 * Holds the value of a table cell or document field in two stored forms: a "Text" display string
 * and a typed "ConvertedValue", tracked by the IsSet and IsConverted flags. Every typed Set
 * overload goes through one of the two private Set<T> methods. These store the converted value and
 * then write the text, either formatted through a provider (invariant culture by default) or taken
 * from a caller-supplied display text. SetText writes the text and clears the converted value.
 * When the owner is an indexed MIVONEXField, every change to the converted value is also written
 * into the owning document's DocumentIndex entry named after the field. Type checks and value
 * correction depend on getOwnerType, which accepts only a Field or Cell owner.
 */
using System;
using System.Linq;
using MIVONEX.RT.API.Interfaces.Document;
using System.Globalization;
using MIVONEX.RT.API.Document.Model;
using MIVONEX.Common.DTO;
namespace MIVONEX.RT.API.Document
{
    public class MIVONEXValue : ModelObject, ISTGValue
    {
        #region constructors

        /// <summary>
        /// The Field or Cell this value belongs to. It decides the allowed type, the value
        /// correction and whether the document index is updated. The parameterless constructor
        /// leaves it null, so any later typed write throws until it is assigned.
        /// </summary>
        internal ModelObject owner
        {
            get;
            set;
        }
        /// <summary>
        /// Starts the value with no converted value, null text and IsSet false.
        /// </summary>
        public MIVONEXValue() {
            Unset();
        }
        public MIVONEXValue(ModelObject owner) : this()
        {
            this.owner = owner;
        }
        #endregion constructors

        #region public members

        [Obsolete("This property is obsolete and will be removed in version 1.6+. Please use the GetText and SetText methods to get and set the value.")]
        public string Text
        {
            get
            {
                return this.GetText();
            }
            set
            {
                this.SetText(value);
            }
        }

        public string GetText()
        {
            return this.GetValue<string>("Text");
        }

        /// <summary>
        /// The text is written first and the converted value is cleared afterwards. A text-only
        /// value therefore has IsSet true and IsConverted false, and an indexed field's index entry
        /// is emptied.
        /// </summary>
        public void SetText(string text)
        {
            overrideText(text);
            SetConvertedValue(null);

        }

        public override string ToString()
        {
            return this.GetText();
        }

        /// <summary>
        /// Becomes true only when a non-null converted value is stored, and false when one is
        /// removed. Get&lt;T&gt; throws and Get() returns null while it is false.
        /// </summary>
        public bool IsConverted
        {
            get
            {
                return GetValue<bool>();
            }

            internal set
            {
                SetValue(value);
            }
        }

        /// <summary>
        /// Set to true by every text write, including a null one, and cleared only by Unset.
        /// </summary>
        public bool IsSet
        {
            get
            {
                return GetValue<bool>();
            }

            internal set
            {
                SetValue(value);
            }
        }

        /// <summary>
        /// Unset the object's value.
        /// </summary>
        public void Unset()
        {
            SetConvertedValue(null);
            overrideText(null);
            // This must come after overrideText, because overrideText always sets IsSet to true.
            IsSet = false;
        }
        
        /// <summary>
        /// Returns the typed value of the object
        /// </summary>
        /// <returns>The typed value of the object</returns>
        [Obsolete("This property is obsolete and will be removed in version 1.6+. Please use the Get() or Get<T>() methods instead.")]
        public T GetConvertedValue<T>()
        {
            return this.Get<T>();
        }

        /// <summary>
        /// When T is object, the check is made against the owner's declared field or cell type, and
        /// any owner that is not a field is treated as a cell. The stored value is converted with
        /// Convert.ChangeType. For example, a stored int 5 requested as double yields 5.0, provided
        /// ConvertedTypeValid accepts that pairing.
        /// </summary>
        public T Get<T>()
        {
            if (this.IsConverted == false)
            {
                throw new InvalidCastException("The value is not converted");
            }
            Type requestedType = typeof(T);
            if (typeof(T) == typeof(object))
            {
                requestedType = this.owner is MIVONEXField ? (this.owner as MIVONEXField).GetFieldType() : (this.owner as MIVONEXCell).GetCellType();
            }
            if (DocumentShared.ConvertedTypeValid(requestedType, this.getOwnerType()))
            {
                return (T)Convert.ChangeType(this.GetConvertedValue(), typeof(T));
            }
            else
            {
                throw new InvalidCastException("The requested type is not of a valid type");
            }
        }

        /// <summary>
        /// Non-throwing counterpart of Get&lt;T&gt;: it returns null when nothing is converted and
        /// otherwise the stored object without any type check.
        /// </summary>
        public object Get()
        {
            if (this.IsConverted == false)
            {
                return null;
            }
            return this.GetConvertedValue();
        }
        
        /// <summary>
        /// Sets the type converted value of the object and overrides the text value if any
        /// </summary>
        [Obsolete("This property is obsolete and will be removed in version 1.6+. Please use one of the Set() methods instead.")]
        public void SetConvertedValue<T>(T value)
        {
            this.SetConvertedValue(value as object);
            // The text is derived from the stored value after CorrectProvidedValue has run, using
            // Convert.ChangeType without a provider, which formats with the current thread
            // culture.
            this.overrideText((string)Convert.ChangeType(this.GetConvertedValue(), typeof(string)));
        }

        /// <summary>
        /// Sets the type converted value of the object using the provided format provider and overrides the text value if any
        /// </summary>
        [Obsolete("This property is obsolete and will be removed in version 1.6+. Please use one of the Set() methods instead.")]
        public void SetConvertedValue<T>(T value, IFormatProvider formatter)
        {
            this.Set(value, formatter);
        }
        /// <summary>
        /// Sets the type converted value of the object using the provided format string and overrides the text value if any
        /// </summary>
        [Obsolete("This property is obsolete and will be removed in version 1.6+. Please use one of the Set() methods instead.")]
        public void SetConvertedValue<T>(T value, string formattedValue)
        {
            this.Set(value, formattedValue);
        }
        #endregion public members

        #region private and internal members
        /// <summary>
        /// The display text is the stored, corrected value formatted with the given provider. For
        /// example, the double 1.5 with the invariant culture gives "1.5".
        /// </summary>
        private void Set<T>(T value, IFormatProvider formatter)
        {
            this.SetConvertedValue(value as object);
            this.overrideText((string)Convert.ChangeType(this.GetConvertedValue(), typeof(string), formatter));
        }

        /// <summary>
        /// The display text is kept exactly as supplied and is not checked against the value.
        /// </summary>
        private void Set<T>(T value, string formattedValue)
        {
            this.SetConvertedValue(value as object);
            this.overrideText(formattedValue);
        }
        /// <summary>
        /// The string serves as both the converted value and its display text.
        /// </summary>
        public void Set(string value)
        {
            this.Set<string>(value, value);
        }
        public void Set(string value, string displayText)
        {
            this.Set<string>(value, displayText);
        }
        public void Set(string value, IFormatProvider provider)
        {
            this.Set<string>(value, provider);
        }
        /// <summary>
        /// Overloads that take no provider format the text with the invariant culture, so Set(true)
        /// gives "True" and Set(1.5) gives "1.5" whatever the thread culture is.
        /// </summary>
        public void Set(bool value)
        {
            this.Set<bool>(value, CultureInfo.InvariantCulture);
        }
        public void Set(bool value, string displayText)
        {
            this.Set<bool>(value, displayText);
        }
        public void Set(bool value, IFormatProvider provider)
        {
            this.Set<bool>(value, provider);
        }
        public void Set(char value)
        {
            this.Set<char>(value, CultureInfo.InvariantCulture);
        }
        public void Set(char value, string displayText)
        {
            this.Set<char>(value, displayText);
        }
        public void Set(char value, IFormatProvider provider)
        {
            this.Set<char>(value, provider);
        }
        public void Set(DateTime value)
        {
            this.Set<DateTime>(value, CultureInfo.InvariantCulture);
        }
        public void Set(DateTime value, string displayText)
        {
            this.Set<DateTime>(value, displayText);
        }
        public void Set(DateTime value, IFormatProvider provider)
        {
            this.Set<DateTime>(value, provider);
        }
        public void Set(decimal value)
        {
            this.Set<decimal>(value, CultureInfo.InvariantCulture);
        }
        public void Set(decimal value, string displayText)
        {
            this.Set<decimal>(value, displayText);
        }
        public void Set(decimal value, IFormatProvider provider)
        {
            this.Set<decimal>(value, provider);
        }
        public void Set(double value)
        {
            this.Set<double>(value, CultureInfo.InvariantCulture);
        }
        public void Set(double value, string displayText)
        {
            this.Set<double>(value, displayText);
        }
        public void Set(double value, IFormatProvider provider)
        {
            this.Set<double>(value, provider);
        }
        public void Set(int value)
        {
            this.Set<int>(value, CultureInfo.InvariantCulture);
        }
        public void Set(int value, string displayText)
        {
            this.Set<int>(value, displayText);
        }
        public void Set(int value, IFormatProvider provider)
        {
            this.Set<int>(value, provider);
        }
        public void Set(short value)
        {
            this.Set<short>(value, CultureInfo.InvariantCulture);
        }
        public void Set(short value, string displayText)
        {
            this.Set<short>(value, displayText);
        }
        public void Set(short value, IFormatProvider provider)
        {
            this.Set<short>(value, provider);
        }
        public void Set(long value)
        {
            this.Set<long>(value, CultureInfo.InvariantCulture);
        }
        public void Set(long value, string displayText)
        {
            this.Set<long>(value, displayText);
        }
        public void Set(long value, IFormatProvider provider)
        {
            this.Set<long>(value, provider);
        }
        
        /// <summary>
        /// Reports the change flag that overrideText raises on "Text" at every text write.
        /// </summary>
        internal bool IsTextValueModified()
        {
            return GetIsChanged("Text");
        }
        private object GetConvertedValue()
        {
            return this.GetValue<object>("ConvertedValue");
        }

        /// <summary>
        /// A null value removes a stored converted value, clears IsConverted and sets an indexed
        /// field's index entry to an empty string, creating the entry if it is missing. This path
        /// requires a loaded object and does nothing when no value is stored. A non-null value is
        /// corrected for the owner type, stored, mirrored into the index, and IsConverted is set.
        /// </summary>
        private void SetConvertedValue(object value)
        {
            
            if (value == null)
            {
                if (this.IsLoaded == true)
                {
                    if (this.GetConvertedValue() != null)
                    {
                        RemoveValue("ConvertedValue");
                        IsConverted = false;
                        if (owner is MIVONEXField indexedField && indexedField.IsIndexed)
                        {
                            var oldIndexValue = indexedField.Document.DocumentIndex.FirstOrDefault(i => i.IndexName == indexedField.FieldName);
                            if (oldIndexValue == null)
                            {
                                oldIndexValue = new DtoDocumentIndex() { DataType = indexedField.FieldType, IndexName = indexedField.FieldName };
                                indexedField.Document.DocumentIndex.Add(oldIndexValue);
                            }
                            oldIndexValue.IndexValue = string.Empty;
                        }
                    }
                    // The null path returns here, so IsConverted = true below is reached only
                    // after a real value has been stored.
                    return;
                }
                else
                {
                    throw new InvalidOperationException("You cannot remove a property of a non loaded object");
                }
            }
            // getOwnerType throws when the owner is missing or is neither a Field nor a Cell, so
            // storing a non-null value always needs a valid owner.
            value = DocumentShared.CorrectProvidedValue(value, this.getOwnerType());
            SetValue<object>("ConvertedValue", value);
            bool newIndexValue = false;
            if (owner is MIVONEXField field && field.IsIndexed)
            {
                var fldIndexValue = field.Document.DocumentIndex.FirstOrDefault(i => i.IndexName == field.FieldName);
                if(fldIndexValue == null)
                {
                    // A new index entry is added to DocumentIndex only after its IndexValue has
                    // been filled in below.
                    newIndexValue = true;
                    fldIndexValue = new DtoDocumentIndex()
                    {
                        DataType = field.FieldType,
                        IndexName = field.FieldName
                    };
                }
                fldIndexValue.IndexValue = convertValueForIndex(value, field.FieldType);
                if (newIndexValue)
                {
                    field.Document.DocumentIndex.Add(fldIndexValue);
                }
            }

            IsConverted = true;
        }

        /// <summary>
        /// Every text write, null included, marks "Text" as changed and sets IsSet.
        /// </summary>
        private void overrideText(string newValue)
        {
            SetValue<string>("Text", newValue);
            SetIsChanged("Text");
            IsSet = true;
        }
        private DtoMIVONEXDataType getOwnerType()
        {
            if (owner == null)
            {
                throw new InvalidOperationException("The owner for the value is not set. It can be Field or Cell only");
            }
            if (owner is MIVONEXField ownerField)
            {
                return ownerField.FieldType;
            }
            if (owner is MIVONEXCell ownerCell)
            {
                return ownerCell.CellType;
            }
            throw new InvalidOperationException("The owner for the value is invalid. It can be Field or Cell only");
        }

        /// <summary>
        /// Turns a stored value into the index string for its field type. Numeric, bool and char
        /// values use the invariant culture. A runtime type that does not match the declared type
        /// gives an empty string, because the as cast yields null. Types not listed fall back to
        /// plain ToString().
        /// </summary>
        private static string convertValueForIndex(object value, DtoMIVONEXDataType ownerType)
        {
            switch (ownerType)
            {
                case DtoMIVONEXDataType.MIVONEXBoolean:
                    bool? boolValue = value as bool?;
                    return boolValue.HasValue ? boolValue.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;
                case DtoMIVONEXDataType.MIVONEXChar:
                    char? charValue = value as char?;
                    return charValue.HasValue ? charValue.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;
                case DtoMIVONEXDataType.MIVONEXDateTime:
                    DateTime? dateValue = value as DateTime?;
                    DateTime dateTime = dateValue.HasValue ? dateValue.Value : DateTime.MinValue;
                    // A value that is not a DateTime becomes DateTime.MinValue. The value is then
                    // converted to UTC, with an Unspecified kind treated as local, and written in
                    // the invariant "MM/dd/yyyy HH:mm:ss" pattern.
                    return dateTime.ToUniversalTime().ToString(CultureInfo.InvariantCulture);
                case DtoMIVONEXDataType.MIVONEXDecimal:
                    decimal? decimalValue = value as decimal?;
                    return decimalValue.HasValue ? decimalValue.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;
                case DtoMIVONEXDataType.MIVONEXDouble:
                    double? doubleValue = value as double?;
                    return doubleValue.HasValue ? doubleValue.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;
                case DtoMIVONEXDataType.MIVONEXInteger:
                    int? intValue = value as int?;
                    return intValue.HasValue ? intValue.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;
                case DtoMIVONEXDataType.MIVONEXLong:
                    long? longValue = value as long?;
                    return longValue.HasValue ? longValue.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;
                case DtoMIVONEXDataType.MIVONEXShort:
                    short? shortValue = value as short?;
                    return shortValue.HasValue ? shortValue.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;
                case DtoMIVONEXDataType.MIVONEXString:
                    return (value as string).ToString(CultureInfo.InvariantCulture);
                default:
                    return value.ToString();
            }
        }
        #endregion private and internal members
    }
}
