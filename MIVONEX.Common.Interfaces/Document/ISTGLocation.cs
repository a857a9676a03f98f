using System;
using MIVONEX.Common.Interfaces.Document.Modification;

namespace MIVONEX.Common.Interfaces.Document
{
    /// <summary>
    /// This interface represents location base.
    /// </summary>
    public interface ISTGLocation :  IModificationSubject
    {
        /// <summary>
        /// Gets media identifier.
        /// </summary>
        Guid MediaId { get; }
    }
}
