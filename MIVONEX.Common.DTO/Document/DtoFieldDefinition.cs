using System.Linq;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.DTO.Document
{
    /// <summary>
    /// Defines a Field for a document.
    /// </summary> 
    public class DtoFieldDefinition
    {
        /// <summary>
        /// The name of the field.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// A type value for the field. This defines the data type which should correspond to the FieldType of the actual DtoField value.
        /// Parameterised datatypes such as Money, which has currency as a parameter do not use DataTypeParameters to define the currency.
        /// Instead the currency is extracted from the sampledata. For example if the sample data value is "£120,000" then the parameterised datatype instance of Money is set to GBP.
        /// if we change the sample value to $120,000 then the datatype in the column will be set as MIVONEXDataType(DataTypeIdentifier.MoneyHashMap, "USD")
        /// </summary>
        public DtoMIVONEXDataType FieldType { get; set; }
    }
}
