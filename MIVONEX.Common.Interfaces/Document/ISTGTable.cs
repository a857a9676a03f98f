using System;
using System.Collections.Generic;
using System.Linq;
using MIVONEX.Common.Interfaces.Document.Modification;

namespace MIVONEX.Common.Interfaces.Document
{
    /// <summary>
    /// Table representaion
    /// </summary>
    public interface ISTGTable : IModificationSubject, IStoreable
    {
        /// <summary>
        /// Insert new row into table at the save position of its owning document.
        /// </summary>
        /// <param name="rowIndex">Row to insert at the specified position. When null, appends it to the end of list.</param>
        ISTGRow InsertNewRow(Int32 rowIndex = -1);

        /// <summary>
        /// Delete given row from table.
        /// </summary>
        /// <param name="row">Row to remove.</param>
        /// <returns>True on success; otherwise false.</returns>
        Boolean DeleteRow(ISTGRow row);

        /// <summary>
        /// Name of the table
        /// </summary>
        String TableName { get; }

        /// <summary>
        /// Rows inside the table
        /// The capturing might be done while the table is filled with data. 
        /// In this case the consumer shall then check the status of the table filling before marking captured data as valid.
        /// </summary>
        IReadOnlyCollection<ISTGRow> Rows { get; }

        /// <summary>
        /// If the table has been filled by its respective capturing layer, it will be marked as valid. In some processes, e.g. semi-automated version of invoice
        /// processing, this mark indicates whether the table data should be reviewed by the user or not.
        /// </summary>
        Boolean IsValid { get; set; }

        /// <summary>
        /// Columns definition
        /// </summary>
        IReadOnlyCollection<ISTGColumnDefinition> ColumnDefinition { get; }

        /// <summary>
        /// Document owning this table
        /// </summary>
        ISTGDocument Document { get; }
    }
}
