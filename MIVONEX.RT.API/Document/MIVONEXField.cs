using System;
using System.Linq;
using MIVONEX.Common.DTO;
using MIVONEX.RT.API.Document.Model;
using System.Diagnostics.CodeAnalysis;
using MIVONEX.Common.Interfaces.Document.Modification;

namespace MIVONEX.RT.API.Document
{
    /// <summary>
    /// Class used for fields in a document and for extracted values in verified documents.
    /// </summary>
    public class MIVONEXField : MIVONEXCustomExtension
    {
        private MIVONEXDocument _document;

        /// <summary>
        /// Initializes a new instance of the <see cref="MIVONEXField"/> class.
        /// </summary>
        public MIVONEXField()
            : base()
        {
            // Both are created with this field as owner and start being tracked through their
            // setters.
            FieldValue = new MIVONEXValue(this);
            Alternatives = new MIVONEXAlternatives(this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MIVONEXField"/> class.
        /// </summary>
        /// <param name="documentOwner">The document owner.</param>
        /// <param name="definition">The field definition.</param>
        public MIVONEXField(MIVONEXDocument documentOwner, MIVONEXFieldDefinition definition)
            : this()
        {

            if (documentOwner == null)
            {
                throw new ArgumentNullException("documentOwner", "The provided document must not be null");
            }

            if (definition == null)
            {
                throw new ArgumentNullException("definition", "The provided field definition must not be null");
            }

            // On a new field the upgrade triggered by Document finds no IsConverted property, so
            // name and type can be assigned afterwards.
            this.Document = documentOwner;

            this.FieldName = definition.FieldName;
            this.FieldType = definition.FieldType;
            this.IsIndexed = definition.IsIndexed;
        }

        /// <summary>
        /// Gets or sets the field name.
        /// </summary>
        /// <value>
        /// The name of the field.
        /// </value>
        public String FieldName
        {
            get { return GetValue<String>("FieldName"); }
            internal set { SetValue("FieldName", value); }
        }

        /// <summary>
        /// Gets or sets the value of the field.
        /// </summary>
        public MIVONEXValue FieldValue
        {
            get
            {
                return GetValue<MIVONEXValue>("FieldValue");
            }
            internal set
            {
                // The old value is untracked before it is replaced. The new one is tracked only
                // when SetValue returns true.
                if(FieldValue != null)
                {
                    StopTrackingModifications(FieldValue);
                }

                if (SetValue("FieldValue", value))
                {
                    TrackModifications(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Captured value.
        /// </summary>
        [Obsolete("This property is obsolete and will be removed in version 1.6+. Please use the GetCapturedValue method to get the captured value. Use MIVONEXDocument's AssignFieldValueAsCapturedValue method to set the captured values.")]
        public String CapturedValue 
        {
            get
            {
                return this.GetCapturedValue();
            }
            set
            {
                this.SetCapturedValue(value);
            }
        }

        /// <summary>
        /// Gets the captured value.
        /// </summary>
        /// <returns></returns>
        public String GetCapturedValue()
        {
            // Reads the same stored key that the layout upgrade leaves in place after filling
            // FieldValue.
            return GetValue<String>("CapturedValue");
        }

        /// <summary>
        /// Sets the captured value.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetCapturedValue(String value)
        {
            SetValue("CapturedValue", value);
        }

        /// <summary>
        /// Gets the converted value from the captured value. 
        /// </summary>
        [Obsolete("This property is obsolete and will be removed in version 1.6+. Please use the GetValue and SetValue methods of FieldValue property instead.")]
        public Object ConvertedValue
        {
            get
            {
                try
                {
                    // Only InvalidCastException is mapped to null. Any other conversion failure
                    // still propagates.
                    return DocumentShared.getTypedValue(FieldValue, FieldType);
                }
                catch (InvalidCastException)
                {
                    return null;
                }

            }
            set
            {
                this.FieldValue.SetConvertedValue<Object>(value);
            }
        }

        /// <summary>
        /// Gets the converted value.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        [Obsolete("This method is obsolete and will be removed in version 1.6+. Please use the GetConvertedValue method on FieldValue instead.")]
        public T GetConvertedValue<T>()
        {
            return this.FieldValue.Get<T>();
        }

        /// <summary>
        /// Sets the converted value.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value">The value.</param>
        [Obsolete("This method is obsolete and will be removed in version 1.6+. Please use the SetConvertedValue method on FieldValue instead.")]
        public void SetConvertedValue<T>(T value)
        {
            this.FieldValue.SetConvertedValue<T>(value);
        }

        /// <summary>
        /// Gets a value indicating whether this instance has its converted value in the <see cref="MIVONEX.RT.API.Document.MIVONEXField.ConvertedValue"/> property.
        /// </summary>
        /// <value>
        /// true if this instance is converted; otherwise, false.
        /// </value>
        [Obsolete("This property is obsolete and will be removed in version 1.6+. Please use the IsConverted property on FieldValue instead.")]
        public Boolean IsConverted
        {
            get
            {
                return this.FieldValue.IsConverted;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether the field is valid.
        /// </summary>
        public Boolean IsValid
        {
            get { return GetValue<Boolean>("IsValid"); }
            set { SetValue("IsValid", value); }
        }

        /// <summary>
        /// Gets or sets the type of the data.
        /// </summary>
        /// <value>
        /// The type of the data.
        /// </value>
        public DtoMIVONEXDataType FieldType
        {
            get { return GetValue<DtoMIVONEXDataType>("FieldType"); }
            internal set { SetValue("FieldType", value); }
        }

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        /// <value>
        /// The location.
        /// </value>
        public MIVONEXLocation Location
        {
            get { return GetValue<MIVONEXLocation>("Location"); }
            set
            {
                // Same swap rule as FieldValue: the old location is untracked, and the new one is
                // tracked only when SetValue returns true.
                if (Location != null)
                {
                    StopTrackingModifications(Location);
                }

                if (SetValue("Location", value))
                {
                    TrackModifications(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the captured location.
        /// </summary>
        /// <value>
        /// The captured location.
        /// </value>
        public MIVONEXLocation CapturedLocation
        {
            get { return GetValue<MIVONEXLocation>("CapturedLocation"); }
            set
            {
                if (CapturedLocation != null)
                {
                    StopTrackingModifications(CapturedLocation);
                }

                if (SetValue("CapturedLocation", value))
                {
                    TrackModifications(value);
                }
            }
        }

        /// <summary>
        /// Gets the alternatives.
        /// </summary>
        /// <value>
        /// The alternatives.
        /// </value>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public MIVONEXAlternatives Alternatives
        {
            get { return GetValue<MIVONEXAlternatives>("Alternatives"); }
            private set
            {
                if (Alternatives != null)
                {
                    StopTrackingModifications(Alternatives);
                }

                if (SetValue("Alternatives", value))
                {
                    TrackModifications(value);
                }
             }
        }

        /// <summary>
        /// Gets a values indicating whether the field is indexed.
        /// </summary>
        public Boolean IsIndexed
        {
            get { return GetValue<Boolean>("IsIndexed"); }
            internal set { SetValue("IsIndexed", value); }
        }

        /// <summary>
        /// Gets the document owner.
        /// </summary>
        /// <value>
        /// The document owner.
        /// </value>
        public MIVONEXDocument Document
        {
            get { return _document; }
            internal set
            {
                _document = value;
                // This dereferences the owner, so null is not accepted here; the public
                // constructor checks for null first. Setting the owner also runs the layout
                // upgrade.
                OwnerID = _document.ID;
                upgradeFrom2To3();
            }
        }

        /// <summary>
        /// Gets the type of the field.
        /// </summary>
        /// <returns></returns>
        public Type GetFieldType()
        {
            return DocumentShared.getTypeForDataType(FieldType);
        }

        /// <summary>
        /// Gets or sets the confidence level.
        /// </summary>
        public Double Confidence
        {
            get { return GetValue<Double>("Confidence"); }
            set { SetValue("Confidence", value); }
        }

        /// <summary>
        /// Gets a values indicating whether the field is dynamic.
        /// </summary>
        public Boolean IsDynamic
        {
            get { return GetValue<Boolean>("IsDynamic"); }
            internal set { SetValue("IsDynamic", value); }
        }

        /// <summary>
        /// Codes executed after being restored from a file or loaded from storage.
        /// </summary>
        protected override void AfterDeserialization()
        {
            base.AfterDeserialization();
            // Restored parts are not created through the tracking setters, so tracking and the
            // owner back-references on FieldValue and Alternatives are attached here.
            if (Location != null)
            {
                TrackModifications(Location);
            }

            if (CapturedLocation != null)
            {
                TrackModifications(CapturedLocation);
            }

            if (FieldValue != null)
            {
                TrackModifications(FieldValue);
                FieldValue.owner = this;
            }

            if (Alternatives != null)
            {
                // Each alternative is tracked individually, matching OnAlternativeItemAdded.
                foreach (var alternative in Alternatives)
                {
                    TrackModifications(alternative);
                }

                Alternatives.OwnerField = this;
            }

        }

        /// <summary>
        /// Upgrades from field value 2 to 3.
        /// </summary>
        private void upgradeFrom2To3()
        {
            // Older layouts kept IsConverted, ConvertedValue and CapturedValue on the field
            // itself, and IsConverted marks such a field. It is removed last, so the upgrade runs
            // at most once even though every Document assignment triggers it.
            if (Properties.ContainsKey("IsConverted"))
            {
                // A stored converted value takes precedence, and the captured text is used only
                // when no converted value exists. A null converted value is not copied, but its
                // old key is still removed.
                if (Properties.ContainsKey("ConvertedValue"))
                {
                    //get
                    var converted = GetValue<Object>("ConvertedValue");

                    //set
                    if (converted != null)
                    {
                        this.SetFieldValue(converted);
                    }

                    RemoveValue("ConvertedValue");

                    //get
                    if (Properties.ContainsKey("IsConverted"))
                    {
                        var isconv = GetValue<Boolean>("IsConverted");
                        //set
                        this.FieldValue.IsConverted = isconv;
                    }
                }
                else if (Properties.ContainsKey("CapturedValue"))
                {
                    // CapturedValue itself is left in place because GetCapturedValue still reads
                    // it.
                    var capt = GetValue<String>("CapturedValue");
                    //set
                    this.FieldValue.SetText(capt);
                }

                RemoveValue("IsConverted");
            }
        }

        /// <summary>
        /// Sets the field value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <exception cref="System.InvalidCastException"></exception>
        private void SetFieldValue(Object value)
        {
            // The representation is taken before casting. Each cast unboxes, so the boxed type
            // must match FieldType exactly: a boxed Int32 under MIVONEXLong throws
            // InvalidCastException. Types not listed leave FieldValue untouched.
            var represent = value.ToString();
            switch (this.FieldType)
            {
                case DtoMIVONEXDataType.MIVONEXString:
                case DtoMIVONEXDataType.Label:
                    this.FieldValue.Set((String)value, represent);
                    break;
                case DtoMIVONEXDataType.MIVONEXDouble:
                    this.FieldValue.Set((Double)value, represent);
                    break;
                case DtoMIVONEXDataType.MIVONEXBoolean:
                    this.FieldValue.Set((Boolean)value, represent);
                    break;
                case DtoMIVONEXDataType.MIVONEXInteger:
                    this.FieldValue.Set((Int32)value, represent);
                    break;
                case DtoMIVONEXDataType.MIVONEXDateTime:
                    this.FieldValue.Set((DateTime)value, represent);
                    break;
                case DtoMIVONEXDataType.MIVONEXDecimal:
                    this.FieldValue.Set((Decimal)value, represent);
                    break;
                case DtoMIVONEXDataType.MIVONEXLong:
                    this.FieldValue.Set((Int64)value, represent);
                    break;
                case DtoMIVONEXDataType.MIVONEXShort:
                    this.FieldValue.Set((Int16)value, represent);
                    break;
                case DtoMIVONEXDataType.MIVONEXChar:
                    this.FieldValue.Set((Char)value, represent);
                    break;
                default:
                    break;
            }

        }
        internal void OnAlternativeItemAdded(MIVONEXAlternative newItem)
        {
            // The addition is reported before tracking starts, so the new item's own changes are
            // reported only from now on.
            NotifyModification(this, "Alternatives", newItem, ModificationType.ItemAdded);
            TrackModifications(newItem);
        }

        internal void OnAlternativeItemDeleted(MIVONEXAlternative oldItem)
        {
            // The deletion is reported first and then tracking stops, so later changes to the
            // removed item are no longer reported.
            NotifyModification(this, "Alternatives", oldItem, ModificationType.ItemDeleted);
            StopTrackingModifications(oldItem);
        }

        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </returns>
        public override string ToString()
        {
            if (IsLoaded == false)
            {
                return "Field is not loaded";
            }

            return String.Format("Field (Name: {0})", FieldName);
        }
    }
}
