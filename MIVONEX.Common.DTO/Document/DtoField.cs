using MIVONEX.Common.DTO.Metadata;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace MIVONEX.Common.DTO.Document
{
    /// <summary>
    /// ModelField for a single Field on a Document
    /// </summary>
    [JsonObject(ItemTypeNameHandling = TypeNameHandling.Objects)]
    public class DtoField 
    {
        /// <summary>
        /// Initialize a new DtoField.
        /// </summary>
        public DtoField()
        {
            // FieldValue is created up front, so its Text, TypedValue and flags can be set without
            // a null check. CustomExtensions and both locations stay null until assigned.
            this.FieldValue = new DtoValue();
        }

        /// <summary>
        /// The name of the field (should match the Name of the FieldDefinition.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// This replaces the obsolete Value and ConvertedValue properties. All three are
        /// independent auto-properties, so setting FieldValue.Text leaves Value unchanged and vice
        /// versa. Readers must therefore use the same property the writer used.
        /// </summary>
        public DtoValue FieldValue { get; set; }

        /// <summary>
        /// The raw value that was captured by either OCR or DocWorks. Note that this may be the null pointer even for string typed fields.
        /// </summary>
        public string CapturedValue { get; set; }

        /// <summary>
        /// The text representation of the field value.
        /// </summary>
        [Obsolete("This property is obsolete and will be removed in version 1.6+. Please use the Text property of a FieldValue instead.")]
        public string Value { get; set; }

        /// <summary>
        /// The converted representation of the field value.
        /// Giulia/Architect and Vault will try expressing the value of a field in terms of its type, for example a Money Field would be expressed using a DtoMoney amount, a Date Field will be using a DateTime.
        /// Client applications can then do date operations without converting from strings to dates and so on.
        /// </summary>
        [Obsolete("This property is obsolete and will be removed in version 1.6+. Please use the TypedValue property of a FieldValue instead.")]
        public object ConvertedValue { get; set; }

        /// <summary>
        /// ModelField type corresponding to an MIVONEX data type.
        /// </summary>
        public DtoMIVONEXDataType FieldType { get; set; }

        /// <summary>
        /// True if this field was deemed valid when normalized this can be used to pin-point to issues in source documents.
        /// When validate is called with rules specified the value will be judged to be valid or invalid against a preset of rules.
        /// </summary>
        public bool IsValid { get; set; }

        /// <summary>
        /// This property may be set when the captured value has been corrected by human verification. If it is set, it denote the location on the document where the captured value was found.
        /// This location will generally be a DtoByPageLocation for documents with a concept of pages.
        /// </summary>
        public DtoLocation Location { get; set; }

        /// <summary>
        /// This property may be set when the captured value has been corrected by human verification. If it is set, it denote the location on the document where the captured value was found.
        /// This location will generally be a DtoByPageLocation for documents with a concept of pages.
        /// </summary>
        public DtoLocation CapturedLocation { get; set; }

        /// <summary>
        /// This should be a number between 0 and 100 where 0 is having no confidence in the value (Very probably wrong) and 100 is sure. If the confidence is not set then the value is set to 
        /// Double.NaN.  
        /// </summary>
        public double Confidence { get; set; }

        /// <summary>
        /// A collection of custom extensions that are attached to the field. This should usually be Giulia extensions that contain data relavant for other activities such as Export.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "All properties of a DTO are gettable and settable")]
        public IList<DtoCustomExtension> CustomExtensions { get; set; }

        /// <summary>
        /// If a field was dynamic, new and requires special treatment on update.
        /// </summary>
        [Ignore]
        public bool IsDynamic { get; set; }
    }
}
