/*
 * Client callbacks for process events; each passes only the id of the affected process.
 */
using System;

namespace MIVONEX.Common.Interfaces.Signaling
{
    public interface IConfigHubProcessUpdateClient
    {
        void OnVariablesUpdatedAction(Int32 processId);
        void OnPublishAction(Int32 processId);
        void OnProcessUpdateAction(Int32 processId);
    }
}
