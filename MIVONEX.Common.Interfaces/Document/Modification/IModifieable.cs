using System;
using System.Collections.Generic;

namespace MIVONEX.Common.Interfaces.Document.Modification
{
    /// <summary>
    /// This interface represent objects, that can be modified (content of modifieable object changes, although the object itself does not change).
    /// </summary>
    public interface IModifieable
    {
        /// <summary>
        /// Gets the modification of the document.
        /// </summary>
        IReadOnlyDictionary<String, IModificationSubject> Modifications { get; }
        
        /// <summary>
        /// Set to true, if container has been modified
        /// </summary>
        Boolean IsModified { get; }
    }
}
