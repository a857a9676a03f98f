using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using MIVONEX.Common.DTO.Metadata;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Data transfer object that represents select information.
    /// </summary>
    /// <typeparam name="T">Entity type.</typeparam>
    public class DtoSelectQuery<T>
        where T : Common.DTO.IDtoBase
    {
        /// <summary>
        /// Gets or sets the size of the page.
        /// </summary>
        /// <value>
        /// The size of the page.
        /// </value>
        public int PageSize { get; set; }

        /// <summary>
        /// Gets or sets the page number.
        /// </summary>
        /// <value>
        /// The page number.
        /// </value>
        public int PageNumber { get; set; }

        /// <summary>
        /// Gets or sets the order by expression.
        /// </summary>
        /// <value>
        /// The order by.
        /// </value>
        public string OrderBy { get; set; }

        /// <summary>
        /// Gets or sets the sort direction.
        /// </summary>
        /// <value>
        /// The sort direction.
        /// </value>
        public ListSortDirection SortDirection { get; set; }

        /// <summary>
        /// Gets or sets the filter data.
        /// </summary>
        /// <value>
        /// The filter data.
        /// </value>
        [SuppressMessage(
            "Microsoft.Usage", 
            "CA2227:CollectionPropertiesShouldBeReadOnly", 
            Justification = "DT Object")]
        [SuppressMessage(
            "Microsoft.Design",
            "CA1006:DoNotNestGenericTypesInMemberSignatures",
            Justification = "By design")]
        public IList<DtoFilterData<T>> FilterData { get; set; }

        /// <summary>
        /// Gets the queryable object based on the applied filters.
        /// </summary>
        /// <param name="queryableData">The source data.</param>
        /// <returns>An IQueryable source of the object type that represents the filter record.</returns>
        public virtual System.Linq.IQueryable<T> GetQueryable(System.Linq.IQueryable<T> queryableData)
        {
            if (queryableData == null)
            {
                throw new ArgumentNullException("queryableData");
            }

            // A blank OrderBy means no ordering. Ordering is composed before the filters; both
            // steps only build the query, and nothing runs here.
            if (!string.IsNullOrWhiteSpace(OrderBy))
            {
                queryableData = setOrdering(queryableData);
            }

            // A null FilterData counts as no filters; each filter receives the query built so far,
            // so they apply in list order.
            foreach (var filter in this.FilterData ?? Enumerable.Empty<DtoFilterData<T>>())
            {
                queryableData = filter.GetQueryable(queryableData);
            }

            return queryableData;
        }

        /// <summary>
        /// Applies the ordering on the property named by <see cref="OrderBy"/> in the requested direction.
        /// </summary>
        /// <param name="queryableData">The queryable data.</param>
        /// <returns>The ordered queryable data.</returns>
        private System.Linq.IQueryable<T> setOrdering(System.Linq.IQueryable<T> queryableData)
        {
            // Needs an exact, case-sensitive match on a public property of T; otherwise
            // ArgumentException.
            var item = typeof(T).GetProperties().FirstOrDefault(x => x.Name == OrderBy);

            if (item == null)
            {
                throw new ArgumentException(string.Format("Property {0} not found on object of type {1}", OrderBy, typeof(T)));
            }

            var parameter = Expression.Parameter(typeof(T), "x");
            var parameterExpression = Expression.Property(parameter, OrderBy);

            // True only when the property type is object itself. Any other property is ordered
            // with its own key type, e.g. OrderBy<T, int>, built through Expression.Call because
            // that type is known only at run time.
            if (!item.PropertyType.IsAssignableFrom(typeof(object)))
            {
                var lambda = Expression.Lambda(
                    Expression.MakeMemberAccess(parameter, item),
                    new[] { parameter });

                var orderByMethodName =
                     SortDirection == ListSortDirection.Ascending ? "OrderBy" : "OrderByDescending";
                var orderByCallExpression = Expression.Call(typeof(Queryable),
                    orderByMethodName,
                    new[] { queryableData.ElementType, item.PropertyType },
                    queryableData.Expression, Expression.Quote(lambda));

                queryableData = queryableData.Provider.CreateQuery<T>(orderByCallExpression);
            }
            else
            {
                // For object properties the key lambda is Func<T, object>; the Convert changes no
                // value.
                var orderByFunction = Expression.Lambda<Func<T, object>>(Expression.Convert(parameterExpression, typeof (object)), parameter);
                queryableData = SortDirection == ListSortDirection.Ascending ?
                    queryableData.OrderBy(orderByFunction) : 
                    queryableData.OrderByDescending(orderByFunction);
            }

            return queryableData;
        }
    }
}
