/*
 * Declares saving, loading by process id and importing process diagrams; import also takes import
 * options and lists of package configurations and variables.
 */
using MIVONEX.Common.DTO;
using System.Collections.Generic;

namespace MIVONEX.Common.Interfaces.Designtime
{
    public interface IDesignerStorage
    {
        bool PersistProcessDiagram(DtoDiagramData data);
        DtoDiagramData LoadDiagram(int processID);
        DtoDiagramData ImportDiagram(DtoDiagramData data, DtoProcessImportOptions importOptions, IList<DtoPackageConfigurationLoader> configs, IList<DtoPackageConfigurationLoader> variables);
    }
}
