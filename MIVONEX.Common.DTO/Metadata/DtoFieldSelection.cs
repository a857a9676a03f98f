/*
 * Holds, for one document type, a list of selected fields and a string-to-string map of assigned
 * fields. The constructor creates both empty so they can be filled at once.
 */
using System.Collections.Generic;

namespace MIVONEX.Common.DTO.Metadata
{
    public class DtoFieldSelection : DtoBase<DtoFieldSelection>
    {
        public string DocumentType { get; set; }
        public IList<string> SelectedFields { get; set; }
        public SerializableDictionary<string, string> AssignedFields { get; set; }
        public DtoFieldSelection()
        {
            SelectedFields = new List<string>();
            AssignedFields = new SerializableDictionary<string, string>();
        }
    }
}
