/*
 * Wraps an index filter DTO for binding: field, operator and value read and write straight through
 * to the DTO, and the search operators offered depend on the index's data type. Changes made
 * through the setters land in the DTO itself, so code holding IndexFilter sees them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MIVONEX.Common.DTO;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace MIVONEX.RT.API.Activity.ViewModels
{
    #region "IndexFilterViewModel"

    internal class IndexFilterViewModel : ViewModelBase
    {
        private DtoIndexFilter _indexFilter;
        private DtoMIVONEXDataType _indexDataType;

        public IndexFilterViewModel(DtoIndexFilter indexFilter, DtoMIVONEXDataType indexDataType)
        {
            this._indexFilter = indexFilter;
            this._indexDataType = indexDataType;
        }

        #region "Properties"

        public DtoIndexFilter IndexFilter { get { return _indexFilter; } }
        public string IndexField { get { return _indexFilter.Field; } }

        public SearchOperator IndexOperator
        {
            get { return _indexFilter.Operator; }
            set
            {
                if (_indexFilter.Operator != value)
                {
                    _indexFilter.Operator = value;
                    OnPropertyChanged(() => this.IndexOperator);
                }
            }
        }

        public object IndexValue
        {
            get { return _indexFilter.Value; }
            set 
            {   
                // The != here compares object references, so an equal value in a new box or a new
                // string instance still counts as a change and raises PropertyChanged.
                if (_indexFilter.Value != value)
                {
                    _indexFilter.Value = value;
                    OnPropertyChanged(() => IndexValue);
                }
            }
        }

        public DtoMIVONEXDataType IndexDataType { get { return _indexDataType; } }

        /// <summary>
        /// A fresh list is built on every read, so each binding evaluation gets its own copy.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "This is a bound VM property")]
        public IEnumerable<SearchOperator> IndexSearchOperators
        {
            get { return getSearchOperators(); }
        }

        private IEnumerable<SearchOperator> getSearchOperators()
        {
            List<SearchOperator> tmpList = new List<SearchOperator>();

            // Example: a MIVONEXBoolean index offers Equal and NotEquals; a data type matched by
            // no case gets an empty list.
            switch (this.IndexDataType)
            {
                // Password values only support null and non-null checks.
                case DtoMIVONEXDataType.Password:
                    tmpList.Add(SearchOperator.IsNull);
                    tmpList.Add(SearchOperator.IsNotNull);
                    break;
                case DtoMIVONEXDataType.MIVONEXString:
                    tmpList.Add(SearchOperator.Contains);
                    tmpList.Add(SearchOperator.StartsWith);
                    tmpList.Add(SearchOperator.Equal);
                    tmpList.Add(SearchOperator.IsNull);
                    tmpList.Add(SearchOperator.IsNotNull);
                    tmpList.Add(SearchOperator.NotContains);
                    break;
                // Numbers, dates and Memo share the ordering and equality operators; none of them
                // offers Contains or StartsWith.
                case DtoMIVONEXDataType.MIVONEXInteger:
                case DtoMIVONEXDataType.MIVONEXDouble:
                case DtoMIVONEXDataType.MIVONEXDecimal:
                case DtoMIVONEXDataType.Date:
                case DtoMIVONEXDataType.MIVONEXDateTime:
                case DtoMIVONEXDataType.Memo:
                    tmpList.Add(SearchOperator.Less);
                    tmpList.Add(SearchOperator.LessThanOrEqual);
                    tmpList.Add(SearchOperator.Equal);
                    tmpList.Add(SearchOperator.NotEquals);
                    tmpList.Add(SearchOperator.Greater);
                    tmpList.Add(SearchOperator.GreaterThanOrEqual);
                    break;
                case DtoMIVONEXDataType.MIVONEXBoolean:
                    tmpList.Add(SearchOperator.Equal);
                    tmpList.Add(SearchOperator.NotEquals);
                    break;
            }

            return tmpList;
        }

        #endregion
    }

    #endregion
}
