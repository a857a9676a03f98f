/*
 * Carries a process diagram: its shapes, agent shapes and routes, plus the process ID, thumbnail
 * GUID and paused flag.
 */
namespace MIVONEX.Common.DTO
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;


    public class DtoDiagramData
    {
        /// <summary>
        /// All three lists start empty rather than null, so callers can add to them at once; the
        /// setters can still replace them with null.
        /// </summary>
        public DtoDiagramData()
        {
            Agents = new List<DtoDiagramShape>();
            Shapes = new List<DtoDiagramShape>();
            Routes = new List<DtoDiagramRoute>();
        }

        public int ProcessID { get; set; }

        public Guid ThumbnailID { get; set; }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "DTO-s should not contain any logic")]
        public IList<DtoDiagramShape> Shapes { get; set; }

        public IList<DtoDiagramShape> Agents { get; set; }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "DTO-s should not contain any logic")]
        public IList<DtoDiagramRoute> Routes { get; set; }

        public bool IsPaused { get; set; }
    }
}
