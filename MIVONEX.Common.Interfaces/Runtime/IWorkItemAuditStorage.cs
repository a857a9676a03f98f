using System.Collections.Generic;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Interfaces.Runtime
{
    public interface IWorkItemAuditStorage
    {

        IList<DtoWorkItemAudit> GetWorkItemAudits(int workItemID);


        /// <summary>
        /// Saves a particular WorkItem audit.
        /// </summary>
        /// <param name="workItemAudit">A WorkItem audit</param>
        void EnqueueWorkItemAuditForSaving(DtoWorkItemAudit workItemAudit);


        /// <summary>
        /// Saves a particular list of WorkItem audits.
        /// </summary>
        /// <param name="workItemAudits">A list of WorkItem audits.</param>
        void EnqueueWorkItemAuditsForSaving(IList<DtoWorkItemAudit> workItemAudits);


        DtoWorkItemAudit SaveWorkItemAudit(DtoWorkItemAudit workItemAudit);

        void SaveWorkItemAudits(IList<DtoWorkItemAudit> workItemAudits);

        /// <summary>
        /// Enqueued audits reach storage only on a flush; the Save methods write directly.
        /// </summary>
        void FlushWorkItemAuditQueue();


        void PurgeUnusedAudits();
    }
}
