/*
 * A named integer counter tied to a resource identifier, usable by both binary and data-contract
 * serialization.
 */
using System;
using System.Runtime.Serialization;

namespace MIVONEX.Common.DTO.MIVONEXSystem
{
    [Serializable, DataContract]
    public class DtoResourceStatusCounters
    {
        /// <summary>
        /// A DataContractSerializer writes only members marked DataMember, and every property here
        /// is marked.
        /// </summary>
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public int ResourceIdentifier { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public int Value { get; set; }
    }
}
