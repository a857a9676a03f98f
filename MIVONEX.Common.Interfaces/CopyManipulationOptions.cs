/*
 * Carries the inputs a DocumentCopyDelegate receives: whether a document or a table is copied, its
 * serialized stream and source Guid, a Guid-to-Guid mapping of modifications, a new work item, and
 * one record per child document pairing its source Guid with its copied Guid, copied parent Guid
 * and name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Interfaces
{
    public class CopyManipulationOptions
    {
        public DelegateType ObjectType { get; set; }
        public Stream SerializedObject { get; set; }
        public Guid SourceIdentifier { get; set; }

        /// <summary>
        /// The analyzer rule is suppressed so callers can assign a whole new dictionary.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "must be settable")]
        public Dictionary<Guid, Guid> Modifications { get; set; }
        public DtoWorkItemData NewWorkItem { get; set; }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "must be settable")]
        public IList<CopiedDocumentIdentifiers> ChildIdentifiers { get; set; }
    }

    public class CopiedDocumentIdentifiers
    {
        public Guid sourceGUID { get; set; }
        public Guid copiedGUID { get; set; }
        public Guid copiedParentGuid { get; set; }
        public string documentName { get; set; }
    }
}
