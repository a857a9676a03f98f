/*
 * Describes a role by ID, name, description and role type, plus a Guid property named DTRTMap.
 */
using MIVONEX.Common.DTO.Enumerations;
using System;

namespace MIVONEX.Common.DTO.Permissions
{
	public class DtoRole: DtoBase<DtoRole>
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DtoRoleType Type { get; set; }
        public Guid DTRTMap { get; set; }
    }
}
