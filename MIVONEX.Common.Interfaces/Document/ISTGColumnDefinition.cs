using System;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Interfaces.Document
{
    /// <summary>
    /// Definition of table column
    /// </summary>
    public interface ISTGColumnDefinition 
    {
        /// <summary>
        /// Type of table column
        /// </summary>
        DtoMIVONEXDataType ColumnType { get; }

        /// <summary>
        /// Name of table column
        /// </summary>
        String Name { get; }
    }
}
