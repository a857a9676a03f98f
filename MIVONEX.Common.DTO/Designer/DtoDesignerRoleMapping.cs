/*
 * Ties a designer role in one environment to a user or group claim, with Scope giving Domain or
 * LocalMachine and Name plus SID naming it; it implements no IDtoBase interface.
 */
using MIVONEX.Common.DTO.Enumerations;
using MIVONEX.Common.DTO.Metadata;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace MIVONEX.Common.DTO.Designer
{
    public class DtoDesignerRoleMapping : DtoBase<DtoDesignerRoleMapping>
    {
        public Int32 ID { get; set; }
        public Int32 DesignerRoleID { get; set; }
        public Int32 EnvironmentID { get; set; }   
        public DtoClaimScope Scope { get; set; }
        public DtoClaimType Type { get; set; }
        public string Name { get; set; }
        public string SID { get; set; }
    }
}
