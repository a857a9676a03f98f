using System;

namespace MIVONEX.Common.Interfaces.Document.Modification
{
    /// <summary>
    /// This interface represent listener that can listen to events of any object implementing IModificationSubject interface.
    /// </summary>
    public interface IModificationListener
    {
        /// <summary>
        /// It is called whenenver any modification of specified subject happens.
        /// </summary>
        /// <param name="subject">Reference to modification subject (an object that implements IModificationSubject interface).</param>
        /// <param name="propertyName">Name of a property=.</param>
        /// <param name="propertyValue">Value of property.</param>
        void NotifyModification(IModificationSubject subject, String propertyName, Object propertyValue);
    }
}
