/*
 * Declares explicit commit and rollback for a disposable transaction.
 */
using System;

namespace MIVONEX.Common.Interfaces
{
    public interface ITransaction : IDisposable
    {
        void CommitTransaction();
        void RollBackTransaction();
    }
}
