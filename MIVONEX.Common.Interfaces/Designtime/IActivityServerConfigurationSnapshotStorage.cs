/*
 * Declares loading, listing, saving and deleting activity server configuration snapshots; Save
 * returns a snapshot and Delete reports a bool.
 */
using MIVONEX.Common.DTO.Designer;
using System.Collections.Generic;

namespace MIVONEX.Common.Interfaces.Designtime
{
    public interface IActivityServerConfigurationSnapshotStorage
    {
        DtoActivityServerConfigurationSnapshot Load(int snapshotId);
        IList<DtoActivityServerConfigurationSnapshot> LoadAll();
        DtoActivityServerConfigurationSnapshot Save(DtoActivityServerConfigurationSnapshot snapshot);
        bool Delete(int snapshotId);
    }
}
