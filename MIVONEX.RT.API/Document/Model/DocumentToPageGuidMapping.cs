/*
 * Maps each document's ID to a set of GUIDs, starting each document with an empty set.
 */
using System;
using System.Collections.Generic;

namespace MIVONEX.RT.API.Document.Model {
	sealed class DocumentToPageGuidMapping : Dictionary<Guid, HashSet<Guid>> {
		public void AddDoc(MIVONEXDocument doc) {
			// The indexer replaces any existing set, so adding a document twice clears its GUIDs
			// instead of throwing.
			this[doc.ID] = new HashSet<Guid>();
		}
	}
}
