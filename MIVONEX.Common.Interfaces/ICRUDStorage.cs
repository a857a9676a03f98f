using System;
using System.Collections.Generic;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Interfaces
{
    /// <summary>
    /// Generic interface is used as the base for all storage requits needed for full crud processing.
    /// </summary>
    /// <typeparam name="TItem">Data Type for full processing of all crud types (Create, update, Get, get all and Delete)</typeparam>
    /// <typeparam name="TIdentity">Identity Type, this type must be a value and immutable (struct)</typeparam>
    public interface ICRUDStorage<TItem, TIdentity>
        where TItem : IDtoBase<TIdentity>
        where TIdentity : struct
    {
        IList<TItem> GetAll();
        TItem Create(TItem item);
        TItem Update(TItem item);
        /// <summary>
        /// Get and Delete take the same TIdentity that items declare through IDtoBase, so ids
        /// cannot be mixed across item types.
        /// </summary>
        TItem Get(TIdentity itemId);
        bool Delete(TIdentity itemId);

    }
}
