namespace MIVONEX.RT.API.Document
{
    using MIVONEX.Common.DTO;

    /// <summary>
    /// Represents a definition of a field.
    /// </summary>
    public class MIVONEXFieldDefinition : MIVONEX.RT.API.Document.Model.ModelObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MIVONEXFieldDefinition"/> class.
        /// </summary>
        public MIVONEXFieldDefinition()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MIVONEXFieldDefinition"/> class.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="type">The type of the field</param>
        /// <param name="isIndexed">if set to <c>true</c> field contains value for cross referencing.</param>
        public MIVONEXFieldDefinition(string name, DtoMIVONEXDataType type, bool isIndexed = false)
            : this()
        {
            // Chaining to this() runs base initialization before the properties are stored.
            // isIndexed defaults to false when omitted.
            this.FieldName = name;
            this.FieldType = type;
            this.IsIndexed = isIndexed;
        }

        /// <summary>
        /// Gets the name of the field.
        /// </summary>
        /// <value>
        /// The field name.
        /// </value>
        public string FieldName
        {
            // The setter is internal, so outside the assembly the name can be given only through
            // the constructor.
            get { return this.GetValue<string>("FieldName"); }
            internal set { this.SetValue("FieldName", value); }
        }

        /// <summary>
        /// Gets a value indicating whether the field is indexed.
        /// </summary>
        /// <value>
        /// true if the field is indexed; otherwise, false.
        /// </value>
        public bool IsIndexed
        {
            get { return this.GetValue<bool>("IsIndexed"); }
            internal set { this.SetValue("IsIndexed", value); }
        }

        /// <summary>
        /// Gets the document type that owns this definition.
        /// </summary>
        /// <value>
        /// The document type.
        /// </value>
        public MIVONEXDocumentType DocumentTypeOwner
        {
            // Unlike the other properties, this is a plain auto-property and not stored through
            // SetValue. Assigning it goes through no GetValue/SetValue store and starts no
            // modification tracking.
            get;
            internal set;
        }

        /// <summary>
        /// Gets the type of the field in <see cref="DtoMIVONEXDataType"/> format.
        /// </summary>
        /// <value>
        /// The field type.
        /// </value>
        public DtoMIVONEXDataType FieldType
        {
            // The type is read through the same value store as the name, and is set only by the
            // constructor or within the assembly.
            get { return this.GetValue<DtoMIVONEXDataType>("FieldType"); }
            internal set { this.SetValue("FieldType", value); }
        }
    }
}
