/*
 * Describes one shape placed on a process diagram: its type, shape identifier, activity with its
 * process and designer settings, route configuration, designer instance GUID and paused flag.
 */
namespace MIVONEX.Common.DTO
{
    using System;

    public class DtoDiagramShape
    {

        public int ProcessID { get; set; }

        public DtoDesignerShapeType Type { get; set; }

        public string ShapeId { get; set; }

        public DtoDesignerActivity Activity { get; set; }

        public DtoActivityProcessDefinition ProcessSettings { get; set; }

        public DtoActivityDesignerSettings DesignerSettings { get; set; }

        public DtoRouteSettings RouteConfig { get; set; }

        public Guid DesignerInstanceGuid { get; set; }

        public bool IsPaused { get; set; }

    }
}
