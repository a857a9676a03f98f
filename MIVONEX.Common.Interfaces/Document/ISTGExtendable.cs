using System;
using System.Linq;

namespace MIVONEX.Common.Interfaces.Document
{
    /// <summary>
    /// This interface represent extendable object, that can extend functionality of current document using extenstions of
    /// objects inherited from interface ISTGExtensionBase.
    /// </summary>
    public interface ISTGExtendable
    {
        /// <summary>
        /// Gets the reference to specified extension.
        /// </summary>
        /// <typeparam name="ExtensionType">Type of extension</typeparam>
        /// <returns>Extension instance.</returns>
        ExtensionType GetExtensionData<ExtensionType>() where ExtensionType : ISTGExtensionBase;

        /// <summary>
        /// Determines whether exntesion with specified type exists for current object.
        /// </summary>
        /// <typeparam name="ExtensionType">Type of extension.</typeparam>
        /// <returns>True in case extension exists, otherwise false.</returns>
        Boolean HasExtensionData<ExtensionType>() where ExtensionType : ISTGExtensionBase;

        /// <summary>
        /// Remove an extension from current object.
        /// </summary>
        /// <typeparam name="ExtensionType">Type of extension.</typeparam>
        /// <returns>True in case extension was removed, otherwise false.</returns>
        Boolean RemoveExtensionData<ExtensionType>() where ExtensionType : ISTGExtensionBase;

        /// <summary>
        /// Addd new extension data to the current document.
        /// </summary>
        /// <typeparam name="ExtensionType">Type of extension.</typeparam>
        /// <param name="extension">Extension object to add.</param>
        void AddExtensionData<ExtensionType>(ExtensionType extension) where ExtensionType : ISTGExtensionBase;
    }
}
