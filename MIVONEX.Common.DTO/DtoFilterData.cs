using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Stores the filter data
    /// </summary>
    /// <typeparam name="T">The type for which the filter is made for</typeparam>
    public class DtoFilterData<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DtoFilterData{T}"/> class.
        /// </summary>
        public DtoFilterData()
        {
            Filters = new List<DtoFilter<T>>();
        }

        /// <summary>
        /// Gets or sets the filters.
        /// </summary>
        /// <value>
        /// The filters.
        /// </value>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public IList<DtoFilter<T>> Filters
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the filter operator.
        /// </summary>
        /// <value>
        /// The filter operator.
        /// </value>
        public Operator FilterOperator
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the queryable.
        /// </summary>
        /// <param name="queryableData">The queryable data.</param>
        /// <returns>the list of interest transformed as a quearyable</returns>
        public IQueryable<T> GetQueryable(IQueryable<T> queryableData)
        {
	        // Checked before the filters, so a null source throws even when there are no filters.
	        if (queryableData == null)
	        {
		        throw new ArgumentNullException("queryableData");
	        }

	        // Null or empty filters return the input unchanged, not an empty result.
	        if (Filters == null || Filters.Count==0)
            {
                return queryableData;
            }

            // The seed is neutral for the operator: true for And, false for Or. For example, two
            // filters give true & f1 & f2, or false | f1 | f2.
            Expression connector = Expression.Constant(FilterOperator == Operator.And);
            // Every filter builds its expression on this single parameter, so they compose into
            // one lambda.
            ParameterExpression xEx = Expression.Parameter(typeof(T), "x");

            foreach (var item in Filters)
            {
                // Expression.And and Expression.Or on bool do not short-circuit, so every filter
                // term stays in the tree.
                connector = FilterOperator == Operator.And ? Expression.And(connector, item.GetExpression(xEx)) : Expression.Or(connector, item.GetExpression(xEx));
            }

            return ExpressionFilterFactory.ConvertExpressionToQueryable<T>(queryableData, xEx, connector);
        }
    }
}
