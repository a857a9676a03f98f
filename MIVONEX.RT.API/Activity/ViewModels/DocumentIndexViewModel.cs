/*
 * Wraps one DtoDocumentIndex and exposes its name, data type and value as read-only properties,
 * each read directly from the wrapped object on every access.
 */
using MIVONEX.Common.DTO;

namespace MIVONEX.RT.API.Activity.ViewModels
{
    internal class DocumentIndexViewModel : ViewModelBase
    {
        private DtoDocumentIndex _documentIndex;

        /// <summary>
        /// The argument is stored without a null check, so a null index fails only when a property
        /// is first read.
        /// </summary>
        public DocumentIndexViewModel(DtoDocumentIndex documentIndex)
        {
            _documentIndex = documentIndex;
        }

        public string IndexName { get { return _documentIndex.IndexName; } }

        public DtoMIVONEXDataType DataType { get { return _documentIndex.DataType; } }

        public string IndexValue { get { return _documentIndex.IndexValue; } }
    }
}
