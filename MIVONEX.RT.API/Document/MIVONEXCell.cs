namespace MIVONEX.RT.API.Document
{
    using System;
    using System.Linq;
    using MIVONEX.Common.DTO;
    using MIVONEX.Common.Interfaces.Document.Modification;

    /// <summary>
    /// Represents the cell of <see cref="MIVONEXRow"/> in Document Table
    /// </summary>
    public class MIVONEXCell : MIVONEXCustomExtension
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MIVONEXCell"/> class
        /// </summary>
        public MIVONEXCell()
            : base()
        {
            // Every cell starts with its own value object bound to this cell, so CellValue is
            // non-null after construction.
            this.CellValue = new MIVONEXValue(this);
        }

        /// <summary>
        /// Chained to the default constructor, so CellValue already exists before the column
        /// definition's name, type and dynamic flag are copied.
        /// </summary>
        internal MIVONEXCell(MIVONEXColumnDefinition definition, MIVONEXRow rowOwner)
            : this()
        {
            if (rowOwner == null)
                throw new ArgumentNullException("rowOwner", "The cell row must be specified");

            if (definition == null)
                throw new ArgumentNullException("definition", "The Column definition is missing");

            this.Row = rowOwner;
            this.ColumnName = definition.Name;
            this.CellType = definition.ColumnType;
            this.IsDynamic = definition.IsDynamic;
        }

        /// <summary>
        /// Gets the unique column name of this cell in respect to the table.
        /// </summary>
        /// <value>The column name</value>
        /// <remarks>This is not the the Column header but the unique identifier.</remarks>
        public string ColumnName
        {
            get { return this.GetValue<string>("ColumnName"); }
            internal set { this.SetValue("ColumnName", value); }
        }
        
        /// <summary>
        /// Gets the owner of this cell. While the Owner cannot be changed, any changes made to a cell will notify the owner row via a value of true on the property, HasModifications
        /// </summary>
        /// <value>The owner</value>
        public MIVONEXRow Row { get; internal set; }

        /// <summary>
        /// Gets or sets the captured value of the cell.
        /// </summary>
        /// <value>The captured value.</value>
        [Obsolete("This property is obsolete and will be removed in version 1.6+. Please use the GetCapturedValue method to get the captured value. Use MIVONEXDocument's AssignFieldValueAsCapturedValue method to set the captured values.")]
        public string CapturedValue
        {
            get { return GetCapturedValue(); }
            set { SetCapturedValue(value); }
        }

        /// <summary>
        /// Gets the captured value of this cell.
        /// </summary>
        /// <returns>The captured value.</returns>
        public string GetCapturedValue()
        {
            return this.GetValue<string>("CapturedValue");
        }

        /// <summary>
        /// Assigns a captured value to this cell.
        /// </summary>
        /// <param name="value">The value to assign.</param>
        public void SetCapturedValue(string value)
        {
            this.SetValue("CapturedValue", value);
        }

        /// <summary>
        /// Gets the primary value of the cell. This object contains 1. The unconverted value of the cell and 2. The same value, but converted according to the type information of the cell.
        /// If the cell contains no information about its value, a null reference is returned.
        /// </summary>
        public MIVONEXValue CellValue
        {
            get { return this.GetValue<MIVONEXValue>("CellValue"); }
            private set
            {
                // Tracking is moved from the old value to the new one only when SetValue reports a
                // real change, so an unchanged value is never tracked twice.
                if (this.CellValue != null) { this.StopTrackingModifications(this.CellValue); }
                if (this.SetValue("CellValue", value)) { this.TrackModifications(value); }
            }
        }

        /// <summary>
        /// Gets or sets the converted value of the cell. This value is determined by the field type of this cell.
        /// If the converted value cannot be determined, a null reference is returned.
        /// </summary>
        [Obsolete("This property is obsolete and will be removed in version 1.6+. Please use GetValue/SetValue methods on CellValue instead.")]
        public object ConvertedValue
        {
            get
            {
                try
                {
                    // Only a failed cast is turned into null; any other conversion exception
                    // reaches the caller.
                    return DocumentShared.getTypedValue(CellValue, CellType);
                }
                catch (InvalidCastException)
                {
                    return null;
                }
            }

            set
            {
                // Writes through to CellValue, so it throws if CellValue has been cleared.
                CellValue.SetConvertedValue(value);
            }
        }

        /// <summary>
        /// Get strongly typed converted value.
        /// </summary>
        /// <typeparam name="T">Type of converted value</typeparam>
        /// <returns>Converted value or default value of the required type.</returns>
        [Obsolete("This method is obsolete and will be removed in version 1.6+. Please use the GetConvertedValue method on CellValue instead.")]
        public T GetConvertedValue<T>()
        {
            return CellValue.Get<T>();
        }

        /// <summary>
        /// Sets a strongly typed converted value
        /// </summary>
        /// <typeparam name="T">Type of converted value</typeparam>
        /// <param name="value">Converted value</param>
        [Obsolete("This method is obsolete and will be removed in version 1.6+. Please use the SetConvertedValue method on CellValue instead.")]
        public void SetConvertedValue<T>(T value)
        {
            CellValue.SetConvertedValue(value);
        }

        /// <summary>
        /// Gets a value indicating whether the value of this cell is converted.
        /// </summary>
        /// <value><c>true</c> if this instance is converted; otherwise, <c>false</c>.</value>
        [Obsolete("This property is obsolete and will be removed in version 1.6+. Please use the IsConverted property on CellValue instead.")]
        public bool IsConverted
        {
            get
            {
                return CellValue.IsConverted;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="MIVONEXCell"/> is valid.
        /// </summary>
        /// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
        public bool IsValid
        {
            get { return this.GetValue<bool>("IsValid"); }
            set { this.SetValue("IsValid", value); }
        }

        /// <summary>
        /// Gets a value indicating the character recognition confidence.
        /// </summary>
        /// <value>The confidence level.</value>
        public double Confidence
        {
            get { return this.GetValue<double>("Confidence"); }
            set { this.SetValue("Confidence", value); }
        }

        /// <summary>
        /// Gets or sets the type of the cell.
        /// </summary>
        /// <value>The type of the field in <see cref="DtoMIVONEXDataType"/> format.</value>
        public DtoMIVONEXDataType CellType
        {
            get
            {
                return this.GetValue<DtoMIVONEXDataType>("CellType");
            }

            internal set
            {
                this.SetValue("CellType", value);
            }
        }

        /// <summary>
        /// Gets or sets the "bounding box" value.
        /// </summary>
        /// <value>The "bounding box" of the cell where its value is located.</value>
        public MIVONEXLocation Location
        {
            get { return this.GetValue<MIVONEXLocation>("Location"); }
            set
            {
                if (this.Location != null) { this.StopTrackingModifications(this.Location); }
                if (this.SetValue("Location", value)) { this.TrackModifications(value); }
            }
        }

        /// <summary>
        /// Gets or sets the "bounding box" value of the captured value, if available. The Captured Value is the value representing the value as assigned by an OCR on image data.
        /// </summary>
        /// <value>The "bounding box" value of the <see cref="MIVONEXCell.CapturedValue"/>, if available.</value>
        public MIVONEXLocation CapturedLocation
        {
            get { return this.GetValue<MIVONEXLocation>("CapturedLocation"); }
            set
            {
                if (this.CapturedLocation != null) { this.StopTrackingModifications(this.CapturedLocation); }
                if (this.SetValue("CapturedLocation", value)) { this.TrackModifications(value); }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="MIVONEXCell"/> is a Dynamic cell.
        /// </summary>
        /// <value><c>true</c> if this instance is dynamic; otherwise, <c>false</c>.</value>
        public bool IsDynamic
        {
            get { return this.GetValue<bool>("IsDynamic"); }
            internal set { this.SetValue("IsDynamic", value); }
        }

        /// <summary>
        /// Gets the type of the cell as .NET type.
        /// </summary>
        /// <returns>a typeof of the column data type</returns>
        public Type GetCellType()
        {
            return DocumentShared.getTypeForDataType(this.CellType);
        }

        /// <summary>
        /// Method is executed after automatic deserialization
        /// </summary>
        protected override void AfterDeserialization()
        {
            base.AfterDeserialization();
            // Tracking is attached again to the nested objects after loading, so their later edits
            // mark this cell as modified.
            if (Location != null) { TrackModifications(Location); }
            if (CapturedLocation != null) { TrackModifications(CapturedLocation); }
            if (CellValue != null) { TrackModifications(CellValue); }

            // The value object is pointed back at this cell before the upgrade, because the
            // upgrade writes through CellValue.
            if (CellValue != null) { CellValue.owner = this; }
            upgradeFrom2To3();
        }

        private void upgradeFrom2To3()
        {
            //Handle Migration from 2.0 To 3.0
            if (Properties.ContainsKey("IsConverted"))
            {
                if (Properties.ContainsKey("ConvertedValue"))
                {
                    object convertedValue = GetValue<object>("ConvertedValue");
                    // A null legacy converted value is dropped without touching CellValue,
                    // although the property is still removed.
                    if (convertedValue != null) { SetCellValue(convertedValue); }
                    RemoveValue("ConvertedValue");
                    if (Properties.ContainsKey("IsConverted"))
                    {
                        // The legacy flag is applied after SetCellValue, so it overrides whatever
                        // flag that call left.
                        bool isConverted = GetValue<bool>("IsConverted");
                        CellValue.IsConverted = isConverted;
                    }
                }
                else if (Properties.ContainsKey("CapturedValue"))
                {
                    // The captured value is copied as text only and is not removed, because it
                    // remains a current property.
                    string value = GetValue<string>("CapturedValue");
                    CellValue.SetText(value);
                }

                RemoveValue("IsConverted");
            }
        }

        /// <summary>
        /// The casts unbox, so the stored object must already be exactly the CLR type of CellType.
        /// For example, a boxed int in a MIVONEXLong cell throws InvalidCastException. Types not
        /// listed leave CellValue unchanged.
        /// </summary>
        private void SetCellValue(object value)
        {
            // The text form comes from ToString, so numbers and dates follow the current culture.
            string text = value.ToString();
            switch (CellType)
            {
                case DtoMIVONEXDataType.MIVONEXObject:
                    CellValue.SetText(text);
                    break;

                case DtoMIVONEXDataType.MIVONEXString:
                    CellValue.Set((string)value,text);
                    break;

                case DtoMIVONEXDataType.MIVONEXDouble:
                    CellValue.Set((double)value, text);
                    break;

                case DtoMIVONEXDataType.MIVONEXBoolean:
                    CellValue.Set((bool)value, text);
                    break;

                case DtoMIVONEXDataType.MIVONEXInteger:
                    CellValue.Set((int)value, text);
                    break;

                case DtoMIVONEXDataType.MIVONEXDateTime:
                    CellValue.Set((DateTime)value, text);
                    break;

                case DtoMIVONEXDataType.MIVONEXDecimal:
                    CellValue.Set((decimal)value, text);
                    break;

                case DtoMIVONEXDataType.MIVONEXLong:
                    CellValue.Set((long)value, text);
                    break;

                case DtoMIVONEXDataType.MIVONEXShort:
                    CellValue.Set((short)value, text);
                    break;

                case DtoMIVONEXDataType.MIVONEXChar:
                    CellValue.Set((char)value, text);
                    break;
            }
        }

        /// <summary>
        /// Used for storing the Owner Row´s id if available. This method is called during serialization. See <see cref="DocumentSerializer"/>.
        /// </summary>
        /// <returns>The owner row id</returns>
        /// <remarks>This method is only used during serialization and is NOT part of the public API</remarks>
        protected internal string getOwnerRow()
        {
            IModificationListener listener = null;
            // The owner row is known only when exactly one listener exists and it is a MIVONEXRow;
            // any other case yields an empty string.
            if (ModificationListeners.Count == 1)
            {
                listener = ModificationListeners.First();
            }

            if (listener != null)
            {
                var row = listener as MIVONEXRow;
                if (row != null)
                {
                    return row.ID.ToString();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Provides a string representation of the cell.
        /// </summary>
        /// <returns>a string describing the cell</returns>
        public override string ToString()
        {
            // An unloaded cell is reported without reading its properties.
            if (!IsLoaded)
            {
                return "Cell is not loaded";
            }

            string owner = this.getOwnerRow();
            if (string.IsNullOrEmpty(owner))
            {
                return string.Format("Cell (Column: {0})", this.ColumnName);
            }
            else
            {
                return string.Format("Cell (Column: {0}, Row: {1})", this.ColumnName, owner);
            }
        }
    }
}
