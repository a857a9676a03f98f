namespace MIVONEX.Common.Interfaces.Document.Modification
{
    /// <summary>
    /// This interface represent an object, that can be modified and the changes can be notified to subscribed listeners.
    /// </summary>
    public interface IModificationSubject
    {
        /// <summary>
        /// Register a specified modification listener with this modification subject.
        /// </summary>
        /// <param name="listener">Reference to listener.</param>
        void AddModificationListener(IModificationListener listener);

        /// <summary>
        /// Removes a previously registered listener.
        /// </summary>
        /// <param name="listener">Reference to listener.</param>
        void RemoveModificationListener(IModificationListener listener);
    }
}
