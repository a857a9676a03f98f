using System;
using MIVONEX.Common.DTO;
using MIVONEX.Common.Interfaces.Document.Modification;

namespace MIVONEX.Common.Interfaces.Document
{
    /// <summary>
    /// Single table cell
    /// </summary>
    public interface ISTGCell : IModificationSubject
    {
        /// <summary>
        /// Parent column Name
        /// </summary>
        String ColumnName { get; }

        /// <summary>
        /// Parent row
        /// </summary>
        ISTGRow Row { get; }

        /// <summary>
        /// Cell type
        /// </summary>
        DtoMIVONEXDataType CellType { get; }

        /// <summary>
        /// Cell type
        /// </summary>
        DtoMIVONEXDataType Type { get; }

        /// <summary>
        /// Captured cell value
        /// </summary>
        String CapturedValue { get; set; }

        /// <summary>
        /// Formatted or processed (reference typed)  cell value
        /// </summary>
        ISTGValue CellValue { get; }

        /// <summary>
        /// Source location of cell in image, text or audio media
        /// </summary>
        ISTGLocation Location { get; set; }
    }
}
