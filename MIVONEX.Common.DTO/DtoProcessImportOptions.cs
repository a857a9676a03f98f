/*
 * Collects the choices for importing a process: target client, project and parent, naming and
 * versioning switches, what to override, and options for each document type.
 */
namespace MIVONEX.Common.DTO
{
    using System;
    using System.Collections.Generic;

    public class DtoProcessImportOptions
    {
        /// <summary>
        /// DocumentTypeImportOptions starts as an empty list, so callers can add entries without a
        /// null check.
        /// </summary>
        public DtoProcessImportOptions()
        {
            DocumentTypeImportOptions = new List<DtoDocumentTypeImportOptions>();
        }

        public int ClientId { get; set; }

        public int ProjectId { get; set; }

        public int ProcessId { get; set; }

        /// <summary>
        /// Nullable, so the parent can be left unset.
        /// </summary>
        public int? ParentProcessId { get; set; }

        public bool UseVersionInName { get; set; }

        public bool PreserveHistory { get; set; }

        /// <summary>
        /// Obsolete, so any use raises a compiler warning.
        /// </summary>
        [Obsolete("This property is obsolete and will be removed in version 2.1+, imported document types will be assigned to the imported process without affecting global document types")]
        public bool OverrideDocumentTypes { get; set; }

        public IList<DtoDocumentTypeImportOptions> DocumentTypeImportOptions { get; set; }

        public string TempProcessIdentifier { get; set; }

        public bool OverrideProcess { get; set; }

        public bool OverrideVariables { get; set; }

        public string ProcessName { get; set; }

        public bool ResetVersions { get; set; }

        public bool KeepProcessType { get; set; }

        public int ProcessIdToOverride { get; set; }

    }
}
