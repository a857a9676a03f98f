using MIVONEX.Common.DTO.Metadata;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace MIVONEX.Common.DTO.Document
{
    /// <summary>
    /// Defines a single cell within a table. All of the properties will be serialized when passing through the XML.
    /// </summary>
    [JsonObject(ItemTypeNameHandling = TypeNameHandling.Objects)]
    public class DtoCell 
    {
        /// <summary>
        /// CellValue is created up front, so callers can set its text or typed value without a null
        /// check. CustomExtensions, Location and CapturedLocation stay null until assigned.
        /// </summary>
        public DtoCell()
        {
            this.CellValue = new DtoValue();
        }

        /// <summary>
        /// Name of the column (should match name of column in Table Definition) that this cell belongs to.
        /// </summary>
        public string ColumnName { get; set; }

        /// <summary>
        /// The raw value that was captured by either OCR or DocWorks. Note that this may be the null pointer even for string typed cells.
        /// </summary>
        public string CapturedValue { get; set; }

        /// <summary>
        /// This replaces the obsolete IsConverted and ConvertedValue on the cell. Those are plain
        /// auto-properties that are not linked to this object, so writing one side never updates
        /// the other. New code should read and write through CellValue.
        /// </summary>
        public DtoValue CellValue { get; set; }

        /// <summary>
        /// DataTypes such date, int, money, etc. are converted using the DtoMIVONEXDataType.TryConvert. This field is set to true if that was successful.
        /// Note that setting CapturedValue to something else will not change the value of IsStandardized and ConvertedValue relative to this.
        /// The CanonicalValue is the value that needs to be exported when processing documents captured by Giulia.
        /// </summary>
        [Obsolete("This property is obsolete and will be removed in version 1.6+. Please use the IsConverted property on CellValue instead.")]
        public bool IsConverted { get; set; }

        /// <summary>
        /// Standard is set to true of the CapturedValue could be parsed into the standard value. The CapturedValue is then standardized into the ConvertedValue.
        /// Example: The date or currency amount captured text might use my non ambiguous date format (e.g 4 jun, low-line 18, 2013 or $ 123.45) whereas the date should be standarized and follow the ISO 8606:2004 standard or the defined format on a .Net5 machine (e.g 2016-04-21) .
        /// </summary>
        [Obsolete("This property is obsolete and will be removed in version 1.6+. Please use the TypedValue property on CellValue instead.")]
        public object ConvertedValue { get; set; }

        /// <summary>
        /// Indicates if the Text in the captured value is a valid value according to the MIVONEX DataType. The DataType has a ParseCondition which is a Regex string
        /// </summary>
        public bool IsValid { get; set; }

        /// <summary>
        /// This should be a number between 0 and 100 where 0 is having no confidence in the value (Very probably wrong) and 100 is sure. If the confidence is not set then the value is set to 
        /// Double.NaN.  
        /// </summary>
        public double Confidence { get; set; }

        /// <summary>
        /// A type value for the table cell. If set to anything but PlainText the value will be an object and an XML serialized version of that object will also be supplied
        /// </summary>       
        public DtoMIVONEXDataType CellType { get; set; }

        /// <summary>
        /// This property is set when the captured value has been corrected by human verification. If it is set, the CapturedLocation indicates where the captured value was found.
        /// This location will be a DtoByPageLocation if set.
        /// </summary>
        public DtoLocation Location { get; set; }

        /// <summary>
        /// This property is set when the captured value has been corrected by human verification. If it is set, the CapturedLocation indicates where the captured value was found.
        /// </summary>
        public DtoLocation CapturedLocation { get; set; }

        /// <summary>
        /// A collection of custom extensions that are attached to the row. This should usually be Giulia extensions that contain data relavant for other activities such as Export.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "All properties of a DTO are gettable and settable")]
        public IList<DtoCustomExtension> CustomExtensions { get; set; }

        /// <summary>
        /// If a cell was dynamic, new and requires special treatment on update (like new columns).
        /// </summary>
        [Ignore]
        public bool IsDynamic { get; set; }
    }
}
