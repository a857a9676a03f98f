using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Reflection;
using Newtonsoft.Json;
using MIVONEX.Common.DTO.Metadata;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Data transfer object for entities filtering.
    /// </summary>
    /// <typeparam name="T">Entity type.</typeparam>
    public class DtoFilter<T>
    {
        /// <summary>
        /// Gets or sets the name of the field on which this definition should be applied.
        /// </summary>
        /// <value>
        /// The name of the field on which this definition should be applied.
        /// </value>
        public virtual string Field { get; set; }

        /// <summary>
        /// Gets or sets the operator that represents the filtering that will be applied.
        /// </summary>
        /// <value>
        /// The operator that represents the filtering that will be applied.
        /// </value>
        public SearchOperator Operator { get; set; }

        /// <summary>
        /// Gets or sets the value that will be used for the filtering.
        /// </summary>
        /// <value>
        /// The value that will be used for the filtering.
        /// </value>
        public virtual object Value { get; set; }

        /// <summary>
        /// Gets or sets transformed filter.
        /// </summary>
        /// <value>
        /// The transformed filter.
        /// </value>
        internal DtoFilterData<T> TransformedFilter { get; set; }

        /// <summary>
        /// Gets the expression.
        /// </summary>
        /// <param name="pe">The parameter.</param>
        /// <returns>Linq expression.</returns>
        public Expression GetExpression(Expression pe)
        {
            // A transformed filter is a group, so its own Field, Operator and Value are not used.
            if (TransformedFilter != null)
            {
                // The seed is true for And and false for Or, so it never changes the result: And
                // over [a, b] gives (true && a) && b, and an empty group yields true for And and
                // false for Or.
                Expression left = Expression.Constant(TransformedFilter.FilterOperator == Common.DTO.Operator.And);
                foreach (DtoFilter<T> criteria in TransformedFilter.Filters)
                {
                    left = TransformedFilter.FilterOperator == Common.DTO.Operator.And ? Expression.AndAlso(left, criteria.GetExpression(pe)) : Expression.OrElse(left, criteria.GetExpression(pe));
                }

                return left;
            }
            else
            {
                // Field must name a property on the type of pe, or Expression.Property throws.
                Expression leftExpression = Expression.Property(pe, this.Field);
                
                if(this.Operator == Common.DTO.SearchOperator.ListContains)
                {
                    // Value must hold a JSON array of integers such as "[3,7]"; Newtonsoft.Json
                    // fills IList<int> with a List<int>, which the Contains method below belongs
                    // to, and Field must be an int property.
                    IList<int> list = Newtonsoft.Json.JsonConvert.DeserializeObject<IList<int>>(Value.ToString());

                    MethodInfo method = typeof(List<int>).GetMethod("Contains", new[] { typeof(int) });
                    ConstantExpression instanceArg = Expression.Constant(list);
                    MemberExpression fieldProperty = Expression.Property(pe, Field);
                    return Expression.Call(instanceArg, method, fieldProperty);
                }

                // Value must not be null here; the property is converted to the runtime type of
                // Value, so an int property compared with a long becomes (long)x.Field.
                leftExpression = Expression.Convert(leftExpression, Value.GetType());
                Expression rightExpression = Expression.Constant(Value);

                return ExpressionFilterFactory.GetConditionExpression(leftExpression, rightExpression, this.Operator);
            }
        }
    }
}
