/*
 * Links a document type definition with a flag that marks it as process-only.
 */
namespace MIVONEX.Common.DTO
{
    public class DtoDocumentTypeAssignment
    {
        public bool IsProcessOnly { get; set; }

        public DtoDocumentTypeDefinition DocumentTypeDefinition { get; set; }
    }
}
