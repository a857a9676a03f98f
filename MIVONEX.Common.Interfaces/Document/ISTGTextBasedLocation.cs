using System;
using MIVONEX.Common.Interfaces.Document.Modification;

namespace MIVONEX.Common.Interfaces.Document
{
    /// <summary>
    /// This interface represent a source of field that is defined by its range.
    /// </summary>
    public interface ISTGTextBasedLocation : ISTGLocation, IModificationSubject
    {
        /// <summary>
        /// Gets or sets a length of the field in source document.
        /// </summary>
        Int32 Length { get; set; }

        /// <summary>
        /// Gets or sets an offset of the field in source document.
        /// </summary>
        Int32 Offset { get; set; }

        /// <summary>
        /// Gets or sets an anchor which is a text based source to which the captured text based location is anchored.
        /// </summary>
        String Anchor { get; set; }
    }
}
