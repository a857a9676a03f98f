using System;

namespace MIVONEX.Common.DTO.Document
{
    /// <summary>
    /// Used by data access drivers to denote fields and cells whose update failed due to a conversion error.
    /// It is also used when clients want to report back to the server that a field or cell failed to import (update) because it could not be converted to a MIVONEXDataType
    /// </summary>
    public class DtoFailedConvertedValueUpdate
    {
        /// <summary>
        /// Set to true if the Name property represent the Name of a field instance that was being updated.
        /// (Not the FieldDefinition as you must always supply field instances to update, never definitions).
        /// 
        /// If set to False then the field instance that should be updated does not exist and the Name property represent the name of the column.
        /// When updating a table however you must provide all the previous columns in the table definition to properly resolve which cells you want to update.
        /// </summary>
        public bool IsField { get; set; }

        /// <summary>
        /// The MIVONEXDataType of the field definition/column that we were attempting to update.
        /// </summary>
        public DtoMIVONEXDataType Type { get; set; }

        /// <summary>
        /// The name of the field that could not be imported (IsField == true) or the column that could not be imported (IsField == false).
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The value we tried to import.
        /// </summary>
        public string Value { get; set; }
    }
}
