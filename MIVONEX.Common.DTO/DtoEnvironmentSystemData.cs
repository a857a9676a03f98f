/*
 * Carries the Guid that identifies a system environment.
 */
using System;

namespace MIVONEX.Common.DTO
{
    public class DtoEnvironmentSystemData
    {
        public Guid SystemGuid { get; set; }
    }
}
