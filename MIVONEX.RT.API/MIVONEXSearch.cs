using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using MIVONEX.Common.DTO;
using MIVONEX.RT.API.Interfaces;
using MIVONEX.RT.API.ServiceHttpClients;

namespace MIVONEX.RT.API
{
	/// <summary>
	/// Object providing functionality relating to document searching
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Search service and document service share the document client, and disposing it in search would break the document functionality.")]
	public class MIVONEXSearch : ISTGSearch
	{
		/// <summary>
		/// The client is shared with the document service, so this class never disposes it.
		/// Disposing it here would break document calls made through the same client.
		/// </summary>
		private readonly DocumentService _searchService;

		/// <summary>
		/// Initializes a new instance of the <see cref="MIVONEXSearch" /> class.
		/// </summary>
		public MIVONEXSearch() : this(ClientFactory.InternalDefault.GetDocumentServiceClient())
		{
			//Document service and search service share the Client.
		}

		/// <summary>
		/// Lets a caller supply the client to share. A null client is rejected at construction, so
		/// later calls never meet a null service.
		/// </summary>
		internal MIVONEXSearch(DocumentService documentServiceClient)
		{
			_searchService = documentServiceClient ?? throw new ArgumentNullException(nameof(documentServiceClient));
		}

		/// <summary>
		/// Gets the index values for document.
		/// </summary>
		/// <param name="documentID">The document identifier.</param>
		/// <returns>IList&lt;DtoDocumentIndex&gt;.</returns>
		/// <exception cref="System.ArgumentException">Invalid documentID</exception>
		/// <example>
		/// This example shows how you can load the document index values for a well known document:
		/// <code>
		///			<![CDATA[
		///using System.Collections.Generic;
		///using MIVONEX.Common.DTO;
		///using MIVONEX.RT.API;
		///
		///partial class MIVONEXPostProcess {
		///	void PostCommitDocument(MIVONEX.RT.API.Document.MIVONEXDocument document) {
		///		var search = new MIVONEXSearch();
		///		// Load all available index values
		///		IList<DtoDocumentIndex> indices = search.GetIndexValuesForDocument(document.DocInfo.DocumentID);
		///
		///		// If we believe that the document index was taken from external sources, we can check to see if we got any hits for one of our key criteria...
		///		if (!indices.Any(d => (string) d.Values[2].Value == "some invoice id")) {
		///			document.AddObservation("INV001", "This invoice appears on neither the master customer database nor the job scheduling application.");
		///		}
		///	}
		/// }
		/// ]]>
		/// </code>
		/// </example>
		public IList<DtoDocumentIndex> GetIndexValuesForDocument(Guid documentID)
		{
			// Guid.Empty is rejected before any service call, so the service is never asked for
			// the index of an empty identifier.
			if (documentID == Guid.Empty) {
				throw new ArgumentException("Invalid documentID", nameof(documentID));
			}
			// ToList copies the service result into a new list, so the caller can enumerate and
			// index it more than once.
			return _searchService.GetDocumentIndex(documentID).ToList();
		}

		/// <summary>
		/// Gets the index values for document.
		/// </summary>
		/// <param name="activityTypeID">The document type identifier.</param>
		/// <param name="documentIDs">The document IDs to fetch indexes for.</param>
		/// <returns>IList&lt;DtoDocumentIndex&gt;.</returns>
		/// <exception cref="System.ArgumentNullException">documentIDs</exception>
		/// <example>
		/// This snippet shows how the an index lookup (as performed in <see cref="GetIndexValuesForDocument(Guid)"/>) can
		/// instead be performed for a whole series of documents at once for a predefined document type identifier. 
		/// <code>
		/// using System.Collections.Generic;
		/// using MIVONEX.Common.DTO;
		/// using MIVONEX.RT.API;
		/// using MIVONEX.RT.API.Document;
		/// 
		/// partial class MIVONEXPostProcess {
		///	var documentIDs = new List&lt;Guid&gt;(args);
		///
		///	// Fetch the indexes in one fell swoop...
		///	var search = new MIVONEXSearch();
		///	var indexes = search.GetIndexValuesForDocuments(123, documentIDs);
		///
		///	// And map them all to observations...
		///	foreach (MIVONEXDocument document in args) {
		///		// Links the indexes to a document..
		///		LinkIndexToDocument(document, indexes);
		///
		///		// And if we believe that the document index was taken from external sources, we can check to see if we got any hits for one of our key criteria...
		///		if (!indexes.Any(d => (string)d.Values[2].Value == document.LoadCustomValue("INVOICE_NUMBER"))) {
		///			document.AddObservation("INV001", "This invoice appears on neither the master customer database nor the job scheduling application.");
		///		}
		///	}
		/// }
		/// </code>
		/// </example>
		public IList<DtoDocumentIndex> GetIndexValuesForDocuments(int activityTypeID, IList<Guid> documentIDs)
		{
			// Only null is rejected. An empty list and the activity type ID are passed to the
			// service without checks.
			if (documentIDs == null) {
				throw new ArgumentNullException(nameof(documentIDs));
			}
			return _searchService.GetDocumentIndex(activityTypeID, documentIDs).ToList();
		}

		/// <summary>
		/// Performs the search.
		/// </summary>
		/// <param name="searchConditions">The search conditions.</param>
		/// <param name="oper">The operation.</param>
		/// <returns>IList&lt;DtoSearchResult&gt;.</returns>
		/// <exception cref="ArgumentNullException">searchConditions</exception>
		public IList<DtoSearchResult> PerformSearch(IList<DtoIndexFilter> searchConditions, Operator oper = Operator.Or)
		{
			// Only null is rejected; an empty condition list goes to the service as is. When no
			// operator is given, it defaults to Or.
			if (searchConditions == null) {
				throw new ArgumentNullException( nameof(searchConditions));
			}
			// A new empty list is built on every call, so no Guid values are ever supplied in this
			// argument.
			var extraneous = new List<Guid>();
			return _searchService.SearchDocumentIndex(searchConditions, extraneous, oper).ToList();
		}
	}
}
