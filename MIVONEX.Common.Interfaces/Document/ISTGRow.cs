using System;
using System.Collections.Generic;
using MIVONEX.Common.Interfaces.Document.Modification;

namespace MIVONEX.Common.Interfaces.Document
{
    /// <summary>
    /// Table row
    /// </summary>
    public interface ISTGRow : IModificationSubject
    {
        /// <summary>
        /// Identifies the row by Guid, unlike the zero-based index that ISTGTable.InsertNewRow
        /// takes.
        /// </summary>
        Guid ID { get; }
        /// <summary>
        /// Cells inside row
        /// The order of cells should follow the order of header
        /// </summary>
        IReadOnlyCollection<ISTGCell> Cells { get; }

        /// <summary>
        /// Location of row data if available
        /// <remarks>E.g. image data in TORLATIX</remarks>
        /// </summary>
        ISTGLocation Location { get; set; }
    }
}
