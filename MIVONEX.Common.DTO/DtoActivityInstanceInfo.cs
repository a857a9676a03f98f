/*
 * Identifies one activity instance within its process: IDs and Guids, name, type, version,
 * execution type, pause state and last modification time, which may be null.
 */
using System;
using System.Collections.Generic;

namespace MIVONEX.Common.DTO
{
    public class DtoActivityInstanceInfo : DtoBase<DtoActivityInstanceInfo>
    {
        public DtoActivityInstanceInfo() : base()
        {}

        public DtoProcessInfo Process { get; set; }

        public int ActivityTypeID { get; set; }

        public int ActivityInstanceID { get; set; }

        public string ActivityInstanceName { get; set; }

        public DtoActivityExecutionType ExecutionType { get; set; }

        public string ActivityTypeName { get; set; }

        public string Version { get; set; }

        public Guid ActivityInstanceGuid { get; set; }

        public bool IsPaused { get; set; }

        public DateTime? LastModificationDate { get; set; }

        public Guid Identifier { get; set; }

        /// <summary>
        /// ActivityVariables is not set by the constructor and has an internal setter, so it stays
        /// null until code in this assembly assigns it.
        /// </summary>
        public IDictionary<string, DtoRuntimeActivityVariable> ActivityVariables { get; internal set; }
    }
}
