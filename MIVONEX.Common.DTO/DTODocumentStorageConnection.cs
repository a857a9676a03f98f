/*
 * Carries one document storage connection's settings as plain properties; DtoBase adds
 * reflection-built metadata, access to properties by name, and XML serialization.
 */
namespace MIVONEX.Common.DTO
{
    public class DTODocumentStorageConnection : DtoBase<DTODocumentStorageConnection>
    {
        public int ID { get; set; }

        public string Name { get; set; }

        public string Connection { get; set; }

        public string Provider { get; set; }

        public bool IsDefault { get; set; }

        public string Implementation { get; set; }

        public string Type { get; set; }

        public bool UseTransactionScope { get; set; }
    }
}
