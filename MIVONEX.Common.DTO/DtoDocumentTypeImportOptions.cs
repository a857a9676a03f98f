/*
 * Import options for one document type definition, with a count of the processes that use it.
 */
namespace MIVONEX.Common.DTO
{
    using System;

    public class DtoDocumentTypeImportOptions
    {
        public DtoDocumentTypeDefinition DocumentTypeDefinition { get; set; }

        public int UsedInProcessses { get; set; }

        /// <summary>
        /// Marked Obsolete, so any use produces a compiler warning.
        /// </summary>
        [Obsolete("This property is obsolete and will be removed in version 2.1+, imported document types will be assigned to the imported process without affecting global document types")]
        public bool OverrideDocumentTypeDefinition { get; set; }
    }
}
