/*
 * Declares the storage contract for event log entries: loading a capped list, one entry by id, a
 * session's entries, or a paged query result; adding single or batched entries; removing one by
 * id; and pruning old entries and sessions, where each cleanup returns an int.
 */
using System;
using System.Collections.Generic;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.MIVONEXSystem;

namespace MIVONEX.Common.Interfaces.MIVONEXSystem
{
    public interface ISTGEventLogStorage
    {
        IList<DtoMIVONEXEventLog> LoadLogs(int maxItems);

        DtoMIVONEXEventLog LoadLog(int id);

        IList<DtoMIVONEXEventLog> LoadSessionLogs(Guid sessionID, int workItemID, int activityInstanceID);

        void AddEventLog(DtoMIVONEXEventLog dtoEvent);

        void AddEventLogs(IEnumerable<DtoMIVONEXEventLog> dtoEvents);

        bool RemoveEventLog(int dtoEventId);

        DtoPagingData<DtoMIVONEXEventLog> LoadLogs(DtoSelectQuery<DtoMIVONEXEventLog> selectFilter);

        int CleanUpEventLog(int olderThan, LogLevel upToLevel);

        int CleanUpEventLogSessions(int olderThan);
    }
}
