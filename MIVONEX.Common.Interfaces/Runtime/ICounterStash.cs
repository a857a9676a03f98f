using MIVONEX.Common.DTO.Licensing;
using System;

namespace MIVONEX.Common.Interfaces.Runtime
{
    /// <summary>
    /// Used for transactional volume-based licensing counter
    /// A counter stash instance is awaken to start the transaction and on dispose
    /// the transaction is either committed if <see cref="ICounterStash.Commit"/>
    /// has been used or stash is disposed with instance handing over data to database layer.
    /// Instance represents a stash, which is used to hold multiple items before
    /// committing them to the system transactionally.
    /// </summary>
    public interface ICounterStash : IDisposable
    {
        /// <summary>
        /// Determines whether stash has actually queued data to be sent.
        /// </summary>
        bool HasData { get; }

        /// <summary>
        /// Gets the current volume data being processed by the stash.
        /// </summary>
        DtoVolumeData VolumeData { get; }

        /// <summary>
        /// Commits current data to the database unconditionally.
        /// </summary>
        void Commit();
    }
}
