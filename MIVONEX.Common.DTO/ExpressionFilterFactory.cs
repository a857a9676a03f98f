/*
 * Builds LINQ expression trees for filtering. GetConditionExpression turns a SearchOperator into a
 * boolean comparison between a property expression and a constant, calling System.String methods
 * for the text operators. ConvertExpressionToQueryable wraps a finished condition in a lambda over
 * its parameter and applies it to a query as a Where call. DtoFilter.GetExpression supplies the
 * conditions, converting the property to the value's type first so both sides match.
 */
using System.Linq.Expressions;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Filtering factory.
    /// </summary>
    internal class ExpressionFilterFactory
    {
        /// <summary>
        /// Converts filter expression to queryable collection.
        /// </summary>
        /// <typeparam name="T">Entity type.</typeparam>
        /// <param name="queryableData">Queryable collection where filter should be applied.</param>
        /// <param name="pe">Filtering parameter</param>
        /// <param name="finalExpression">Combined filtering expression.</param>
        /// <returns>Queryable collection.</returns>
        public static System.Linq.IQueryable<T> ConvertExpressionToQueryable<T>(System.Linq.IQueryable<T> queryableData, ParameterExpression pe, Expression finalExpression)
        {
            // The condition becomes the body of x => condition, so it must be boolean and may
            // refer only to pe; Expression.Lambda throws if the body is not bool.
            MethodCallExpression whereCallExpression = Expression.Call(
                 typeof(System.Linq.Queryable),
                 "Where",
                 new System.Type[] { queryableData.ElementType },
                 new Expression[] { queryableData.Expression, Expression.Lambda<System.Func<T, bool>>(finalExpression, new ParameterExpression[] { pe }) });
            // Only builds the query through the source's provider; the filter runs when the result
            // is enumerated.
            return queryableData.Provider.CreateQuery<T>(whereCallExpression);
        }

        /// <summary>
        /// Combines a left and a right expression on the given search operator.
        /// </summary>
        /// <param name="leftExpression">The left expression.</param>
        /// <param name="rightExpression">The right expression.</param>
        /// <param name="filterOperator">The filter operator.</param>
        /// <returns>The generated expression.</returns>
        public static Expression GetConditionExpression(Expression leftExpression, Expression rightExpression, SearchOperator filterOperator)
        {
            // Stays null when the operator matches no case below, and that null is what the method
            // returns.
            Expression condition = null;
            // Selects the one-argument string overloads such as String.Contains(string), so these
            // cases need a string-typed left side.
            var stringTypes = new System.Type[]{typeof(string)};

            // SearchOperator values are combined with bitwise or, and each case matches one exact
            // combination; for example Equal | Greater gives x >= value, while Greater | Less has
            // no case.
            switch (filterOperator)
            {
                case SearchOperator.Equal:
                    // Both sides must have the same type, or the Expression factory methods throw.
                    condition = Expression.Equal(leftExpression, rightExpression);
                    break;
                // Gives the same result as the plain Not case further down.
                case SearchOperator.Not | SearchOperator.Equal:
                    condition = Expression.Not(Expression.Equal(leftExpression, rightExpression));
                    break;
                case SearchOperator.Greater:
                    condition = Expression.GreaterThan(leftExpression, rightExpression);
                    break;
                case SearchOperator.Equal | SearchOperator.Greater:
                    condition = Expression.GreaterThanOrEqual(leftExpression, rightExpression);
                    break;
                case SearchOperator.Less:
                    condition = Expression.LessThan(leftExpression, rightExpression);
                    break;
                case SearchOperator.Equal | SearchOperator.Less:
                    condition = Expression.LessThanOrEqual(leftExpression, rightExpression);
                    break;
                case SearchOperator.Contains:
                    condition =
                        GetMethodCallExpression(leftExpression, "Contains", stringTypes, rightExpression);
                    break;
                case SearchOperator.Not | SearchOperator.Contains:
                    var notContains = Expression.Not(GetMethodCallExpression(leftExpression, "Contains", stringTypes, rightExpression));
                    // OrElse tests null first, so a null field gives true without calling
                    // Contains. For example, with value "b", null gives true, "abc" gives false
                    // and "xyz" gives true. Only the negated text operators add this null test.
                    condition = Expression.OrElse(ExpressionIsNull(leftExpression), notContains);
                    break;
                case SearchOperator.StartsWith:
                    condition = GetMethodCallExpression(
                        leftExpression, "StartsWith", stringTypes, rightExpression);
                    break;
                case SearchOperator.Not | SearchOperator.StartsWith:
                    var notStartsWith = Expression.Not(
                        GetMethodCallExpression(leftExpression, "StartsWith", stringTypes, rightExpression));
                    condition = Expression.OrElse(ExpressionIsNull(leftExpression), notStartsWith);
                    break;
                case SearchOperator.EndsWith:
                    condition = GetMethodCallExpression(
                        leftExpression, "EndsWith", stringTypes, rightExpression);
                    break;
                case SearchOperator.Not | SearchOperator.EndsWith:
                    var notEndsWith = Expression.Not(
                        GetMethodCallExpression(leftExpression, "EndsWith", stringTypes, rightExpression));
                    condition = Expression.OrElse(ExpressionIsNull(leftExpression), notEndsWith);
                    break;
                // Plain Not is taken as not equal.
                case SearchOperator.Not:
                    condition = Expression.Not(
                        Expression.Equal(leftExpression, rightExpression));
                    break;
            }

            return condition;
        }

        /// <summary>
        /// Finds a public instance method of System.String by name and parameter types and calls it
        /// on the left expression with the given arguments.
        /// </summary>
        private static Expression GetMethodCallExpression(Expression leftExpression, string methodName,
            System.Type[] methodParamTypes, params Expression[] arguments)
        {
            return Expression.Call(leftExpression, typeof(string).GetMethod(methodName, methodParamTypes),
                arguments);
        }

        /// <summary>
        /// Compares the expression with a null constant typed as object.
        /// </summary>
        private static Expression ExpressionIsNull(Expression expression)
        {
            return Expression.Equal(expression, Expression.Constant(null, typeof(object)));
        }
    }
}
