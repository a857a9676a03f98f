using System;

namespace MIVONEX.RT.API.Document.Model
{
    /// <summary>
    /// What a stream provider does when its streams are persisted.
    /// </summary>
    [Flags]
    public enum TransactionalFlags
    {
        /// <summary>
        /// Neither send nor dispose the streams.
        /// </summary>
        None = 0,

        /// <summary>
        /// Send the modified streams to the storage.
        /// </summary>
        Save = 1,

        /// <summary>
        /// Dispose the streams after persisting and on disposal.
        /// </summary>
        Dispose = 2
    }
}
