using System.Linq;

namespace MIVONEX.Common.DTO.Document
{
    /// <summary>
    /// Defines a column within a DtoTableDefinition. All of the properties will be serialized when passing through the XML.
    /// </summary>
    public class DtoColumnDefinition
    {
        /// <summary>
        /// The name of the column.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// A type value for the table column. This defines the data type which should correspond to the CellType in the table DTO.
        /// Parameterised datatypes such as Money, which has currency as a parameter do not use DataTypeParameters to define the currency.
        /// Instead the currency is extracted from the sampledata. For example if the sample data value is "£120,000" then the parameterised datatype instance of Money is set to GBP.
        /// if we change the sample value to $120,000 then the datatype in the column will be set as MIVONEXDataType(DataTypeIdentifier.MoneyHashMap, "USD")
        /// </summary>
        public DtoMIVONEXDataType ColumnType { get; set; }

        /// <summary>
        /// If a column is marked as dynamic, it was not part of any extraction on the server.
        /// </summary>
        public bool IsDynamic { get; set; }
    }
}
