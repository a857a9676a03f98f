/*
 * Contract for DTOs giving a metadata list, get and set of properties by name string,
 * serialization to bytes and property checks; IDtoBase<T> adds a typed ID.
 */
using System;
using System.Collections.Generic;
using MIVONEX.Common.DTO.Metadata;

namespace MIVONEX.Common.DTO
{
    public interface IDtoBase
    {
        IList<DtoMetadata> Metadata { get; }

        Object this[string index]
        {
            get;
            set;
        }

        byte[] Serialize();

        bool HasProperty(string propertyName);

        Type GetPropertyType(string propertyName);
    }


    public interface IDtoBase<T> : IDtoBase
    {
        T ID { get; set; }
    }
}
