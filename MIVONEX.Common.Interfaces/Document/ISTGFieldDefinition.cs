using System;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Interfaces.Document
{
    /// <summary>
    /// This interface represent field definition.
    /// </summary>
    public interface ISTGFieldDefinition
    {
        /// <summary>
        /// Gets field name. The name can have aspects of fully quilified name (like path), similar to fully quilified name import.
        /// </summary>
        String FieldName { get; }

        /// <summary>
        /// Determines if field is indexed or not.
        /// </summary>
        Boolean IsIndexed { get; }

        /// <summary>
        /// Gets document type owner of current field definition.
        /// </summary>
        ISTGDocumentType DocumentTypeOwner { get; }
        
        /// <summary>
        /// Gets a field type.
        /// </summary>
        DtoMIVONEXDataType FieldType { get; }

        /// <summary>
        /// Sets the owner of the field definition.
        /// </summary>
        /// <param name="owner">Owning document type definition.</param>
        void SetDocumentTypeOwner(ISTGDocumentType owner);
    }
}
