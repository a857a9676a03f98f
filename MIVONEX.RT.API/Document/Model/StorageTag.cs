using System;
using System.Linq;
using MIVONEX.Common.DTO;

namespace MIVONEX.RT.API.Document.Model {
	static class StorageTag {
		internal const string PREFIX_ROOT_DOC = "Doc##";
		internal const string PREFIX_DOC = "Doc#";
		internal const string PREFIX_DOC_TYPE = "DocType#";
		internal const string PREFIX_MEDIA = "Media#";
		internal const string SUFIX_IS_BINARY = "isBinary";
		internal const char SEPARATOR = '#';

		internal static string GetStorageTagForDocument(Guid documentId, MIVONEXDocument parentDocument, DtoWorkItemData workItem) {
			string parentId = parentDocument == null ? string.Empty : parentDocument.ID.ToString();
			return GetStorageTagForDocument(documentId, workItem, parentId);
		}

		internal static string GetStorageTagForDocument(Guid documentId, DtoWorkItemData workItem, string parentId) {
			if (workItem == null)
				throw new ArgumentNullException("workItem");

			return string.Format("{0}" + SEPARATOR + "{1}" + SEPARATOR + "{2}" + SEPARATOR + "{3}" + SEPARATOR + "{4}",
				"Doc", parentId, documentId, workItem.WorkItemGuid, workItem.DocumentStorageID);
		}

		internal static string GetStorageTagForDocumentType(string docTypeName, string ID, int processID, int storageID)
		{
			return string.Format("{0}" + SEPARATOR + "{1}" + SEPARATOR + "{2}" + SEPARATOR + "{3}" + SEPARATOR + "{4}",
				"DocType", processID, ID, docTypeName, storageID);
		}

		internal static string GetStorageTagForMedia(Guid ownerId, Guid id, int mediaTypeId, int spStorageIdentifier) {
			return string.Format("{0}" + SEPARATOR + "{1}" + SEPARATOR + "{2}" + SEPARATOR + "{3}" + SEPARATOR + "{4}",
				"Media", ownerId, id, mediaTypeId, spStorageIdentifier);
		}

		public static string GetStorageTagForTable(Guid documentId, int mediaTypeId, int workItemDocumentStorageId) {
			return string.Format("{0}" + SEPARATOR + "{1}" + SEPARATOR + "{2}" + SEPARATOR + "{3}" + SEPARATOR + "{4}",
				"Media", documentId, "?", mediaTypeId, workItemDocumentStorageId);
		}

		internal static string GetStorageTagForDocumentStructure(Guid documentId, int mediaTypeId, int workItemDocumentStorageId) {
			return string.Format("{0}" + SEPARATOR + "{1}" + SEPARATOR + "{2}" + SEPARATOR + "{3}" + SEPARATOR + "{4}",
				"Media", documentId, "?", mediaTypeId, workItemDocumentStorageId);
		}
				
		public static bool IsDocumentTag(string argKey) {
			return argKey.StartsWith(PREFIX_DOC, StringComparison.OrdinalIgnoreCase);
		}

		public static bool IsRootDocumentTag(string argKey) {
			return argKey.StartsWith(PREFIX_ROOT_DOC, StringComparison.OrdinalIgnoreCase);
		}

		public static bool IsChildDocumentTag(string argKey) {
			return !IsRootDocumentTag(argKey) && argKey.StartsWith(PREFIX_DOC, StringComparison.OrdinalIgnoreCase);
		}

		public static bool IsDocumentTypeTag(string argKey) {
			return argKey.StartsWith(PREFIX_DOC_TYPE, StringComparison.OrdinalIgnoreCase);
		}

		public static bool IsMediaTag(string argKey) {
			return !IsDocumentTag(argKey) && !IsDocumentTypeTag(argKey);
		}

		/// <summary>
		/// Retrieves the ID of a tag. The information come from the tag in a string format.
		/// </summary>
		/// <param name="tag"></param>
		/// <returns></returns>
		public static string GetIdAsStringFromTag(string tag) {
			return tag.Split(SEPARATOR)[DocumentRestServiceCommunicator.INDEX_ID];
		}

		/// <summary>
		/// Retrieves the media type of a tag.
		/// </summary>
		/// <param name="tag"></param>
		/// <returns></returns>
		public static int GetMediaTypeIdFromTag(string tag) {
			int result;
			if (!Int32.TryParse(tag.Split(SEPARATOR)[DocumentRestServiceCommunicator.INDEX_MEDIA_TYPE_OR_WORK_IDEM_ID], out result))
				return 0;
			return result;
		}

		/// <summary>
		/// Retrieves the ID of a tag as a guid
		/// </summary>
		/// <param name="tag"></param>
		/// <returns></returns>
		public static Guid GetIdAsGuidFromTag(string tag) {
			Guid result;
			if (Guid.TryParse(GetIdAsStringFromTag(tag), out result))
				return result;
			throw new InvalidOperationException("Could not parse the guid from tag " + tag);
		}

		/// <summary>
		/// Retrieves the parent Id of a tag  as a guid. The information come from the tag in a string format. To know which type of information
		/// are stored under this ID you must consult the type of the tag (@see GetTagPrefix)
		/// </summary>
		/// <param name="tag"></param>
		/// <returns></returns>
		public static Guid GetOwnerIdFromTag(string tag) {
			if (IsDocumentTag(tag) || IsMediaTag(tag)) {
				var idStr = tag.Split(SEPARATOR)[DocumentRestServiceCommunicator.INDEX_PARENT_ID];
				if (string.IsNullOrEmpty(idStr))
					return Guid.Empty;
				else
					return Guid.Parse(idStr);
			} else
				throw new InvalidOperationException("Can only get the owner from media and document tags.");
		}

		public static Guid GetDocumentIdFromTag(string tag) {
			if (IsDocumentTag(tag)) return Guid.Parse(GetIdAsStringFromTag(tag));
			else throw new InvalidOperationException("Cannot get a document ID from a non-document tag.");
		}
	}
}
