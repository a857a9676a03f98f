/*
 * Internal interface, having no access modifier, for types that build a query String.
 */
using System;

namespace MIVONEX.Common.DTO.Interfaces
{
    interface IDtoQueryParam
    {

        String ToQuery();
    }
}
