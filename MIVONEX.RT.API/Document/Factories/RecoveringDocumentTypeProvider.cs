using System;
using System.Collections.Generic;
using System.Linq;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.Document;
using MIVONEX.RT.API.Interfaces;

namespace MIVONEX.RT.API.Document.Factories
{
    /// <summary>
    /// Class for loading <see cref="MIVONEXDocumentType" /> objects from the respective
    /// <see cref="DtoDocumentTypeDefinition" /> objects.
    /// </summary>
    /// <remarks>
    /// The document types from the given list are recovered if they have not already been recovered.
    /// </remarks>
    internal class RecoveringDocumentTypeProvider : IDocumentTypeProvider
    {
        /// <summary>
        /// The cached document type definitions
        /// </summary>
        private List<DtoDocumentTypeDefinition> _documentTypes;

        /// <summary>
        /// The document type converter to utilize.
        /// </summary>
        private IDocumentTypeConverter _converter;

        /// <summary>
        /// Initializes a new instance of the <see cref="RecoveringDocumentTypeProvider" /> class.
        /// </summary>
        /// <param name="docTypes">The document types.</param>
        /// <param name="docTypeConverter">The document type converter.</param>
        public RecoveringDocumentTypeProvider(List<DtoDocumentTypeDefinition> docTypes, IDocumentTypeConverter docTypeConverter)
        {
            // A null list becomes an empty one so that lookups need no null check.
            _documentTypes = docTypes ?? new List<DtoDocumentTypeDefinition>();
            _converter = docTypeConverter;
        }
        
        /// <summary>
        /// Loads the document type.
        /// </summary>
        /// <param name="document">The document to load the document type for.</param>
        /// <param name="processId">The process id to load.</param>
        /// <returns>Returns a <see cref="MIVONEXDocumentType" /> document type object if the document type was found,
        /// otherwise it returns null.</returns>
        /// <exception cref="ArgumentNullException">Argument passed can not be null.</exception>
        /// <exception cref="ArgumentException">Document type name must not be empty.</exception>
        public MIVONEXDocumentType LoadDocumentType(DtoDocument document, int processId)
        {
            if (document == null)
                throw new ArgumentNullException("document");

            // A name made only of whitespace is rejected like an empty one.
            if (string.IsNullOrWhiteSpace(document.DocumentType))
                throw new ArgumentException("The document type name must not be empty, but was empty on the given document.", "document");

            // Names match exactly and case-sensitively; if several definitions share a name, the
            // first one in the list wins.
            DtoDocumentTypeDefinition docType = _documentTypes.FirstOrDefault(x => x.Name == document.DocumentType);
            if (docType == null)
            {
                docType = _converter.RecoverTypeFromDtoDocument(document);
                // The recovered definition is appended to the same list the caller passed in,
                // since the constructor keeps that reference, so later calls of either overload
                // find it by name without recovering it again.
                _documentTypes.Add(docType);
            }

            // Only the definition is cached; the conversion runs again on every call with the
            // given process id.
            return _converter.ConvertToMIVONEXDocumentType(docType, processId);
        }

        /// <summary>
        /// Loads the document type by its name.
        /// </summary>
        /// <param name="documentTypeName">The document type name.</param>
        /// <param name="processId">The process id to load.</param>
        /// <returns>Returns a <see cref="MIVONEXDocumentType" /> document type object if the document type was found.</returns>
        /// <exception cref="ArgumentException">Document type name must not be empty.</exception>
        /// <exception cref="InvalidOperationException">The document type was not found.</exception>
        public MIVONEXDocumentType LoadDocumentType(string documentTypeName, int processId)
        {
            if (string.IsNullOrWhiteSpace(documentTypeName))
                throw new ArgumentException("The document type name must not be empty. Please specify a valid document type.", "documentTypeName");

            DtoDocumentTypeDefinition docType = _documentTypes.FirstOrDefault(x => x.Name == documentTypeName);
            // Unlike the document overload, this one never recovers a type, so it finds only the
            // definitions given at construction or recovered earlier.
            if (docType == null)
                throw new InvalidOperationException(String.Format("The document type was not found by name in the given list of offline document types. {0}", new { documentTypeName }));

            return _converter.ConvertToMIVONEXDocumentType(docType, processId);
        }
    }
}
