/*
 * Declares loading, inserting, updating and deleting activity bundles by integer id; insert and
 * update return a bundle.
 */
using MIVONEX.Common.DTO.Designer;
using System.Collections.Generic;

namespace MIVONEX.Common.Interfaces.Designtime
{
    public interface IActivityBundleStorage
    {
        IList<DtoActivityBundle> LoadBundles();
        DtoActivityBundle LoadBundle(int id);
        DtoActivityBundle Insert(DtoActivityBundle dto);
        DtoActivityBundle Update(DtoActivityBundle dto);
        void Delete(int bundleId);
    }
}
