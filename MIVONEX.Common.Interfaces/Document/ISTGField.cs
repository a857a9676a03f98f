using System;
using MIVONEX.Common.DTO;
using MIVONEX.Common.Interfaces.Document.Modification;

namespace MIVONEX.Common.Interfaces.Document
{
    /// <summary>
    /// This interface represents field.
    /// </summary>
    public interface ISTGField : IModificationSubject
    {
        /// <summary>
        /// Field name. The field name can be kept in form of qualified path, similar to fully qualified import path.
        /// </summary>
        String FieldName { get; }

        /// <summary>
        /// Gets type of field.
        /// </summary>
        DtoMIVONEXDataType FieldType { get; }

        /// <summary>
        /// Gets data type for current field.
        /// </summary>
        DtoMIVONEXDataType Type { get; }

        /// <summary>
        /// Gets or sets the location. Location describes the source of the field, for example rectangle coordinates in the image.
        /// </summary>
        ISTGLocation Location { get; set; }
        
        /// <summary>
        /// Gets boolean value indicator whether the field is indexed or not.
        /// </summary>
        Boolean IsIndexed { get; }
        
        /// <summary>
        /// Gets document, which owns this field.
        /// </summary>
        ISTGDocument Document { get; }

        /// <summary>
        /// Gets or sets confidence value [0.0-1.0] of capturing the value from source document.
        /// </summary>
        Double Confidence { get; set; }

        /// <summary>
        /// Gets the field value. The value is automatically converted according to specified field type.
        /// </summary>
        ISTGValue FieldValue { get; }

        /// <summary>
        /// Gets or sets capture value directly. Until field value is not accessed, the value 
        /// is stored so that it does a lazy conversion (some values can be converted with a high 
        /// performance penalty).
        /// </summary>
        String CapturedValue { get; set; }
    }
}
