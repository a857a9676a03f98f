using System;
using System.Diagnostics.CodeAnalysis;

namespace MIVONEX.Common.Interfaces.Document.Modification
{
    /// <summary>
    /// This interface represent object, which can be stored in documents storage object.
    /// </summary>
    public interface IStoreable
    {
        /// <summary>
        /// Gets storage tag of modifiable object. For example different implementations of document factory can produce different
        /// implementations of storage tag, which is based on a convention between MIVONEX.Common.Core implementations.
        /// </summary>
        /// <returns>Storage tag name.</returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        String GetStorageTag();
    }
}
