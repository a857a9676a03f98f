using System;
using MIVONEX.Common.Interfaces.Document.Modification;

namespace MIVONEX.Common.Interfaces.Document
{
    /// <summary>
    /// This interface represent custom value that can be attached to document.
    /// </summary>
    public interface ISTGCustomValue : IModificationSubject
    {
        /// <summary>
        /// Gets key of custom value.
        /// </summary>
        String Key { get; }

        /// <summary>
        /// Gets or sets value of custom value.
        /// </summary>
        String Value { get; set; }
    }
}
