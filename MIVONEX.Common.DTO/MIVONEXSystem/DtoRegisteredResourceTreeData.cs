/*
 * One node of a resource tree, holding the resource, its child nodes, and the last known status
 * and last successful ping.
 */
using System;
using System.Collections.Generic;

namespace MIVONEX.Common.DTO.MIVONEXSystem
{
    public class DtoRegisteredResourceTreeData : DtoBase<DtoRegisteredResourceTreeData>
    {
        public DtoRegisteredResourceTreeData()
        {
            SerializeMetadata = false;
        }

        public DtoRegisteredResource Resource { get; set; }
        /// <summary>
        /// The constructor leaves this null, so it must be assigned before children are added.
        /// </summary>
        public IList<DtoRegisteredResourceTreeData> ChildItems { get; set; }
        public DtoResourceStatus LastAvailableStatus { get; set; }
        public DateTime? LastSucessfullPing { get; set; }
    }
}
