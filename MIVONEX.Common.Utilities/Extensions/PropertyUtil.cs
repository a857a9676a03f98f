using System;
using System.Linq.Expressions;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace MIVONEX.Common.Utilities.Extensions
{
	/// <summary>
	/// Reflection helpers keyed on TSource.
	/// </summary>
	public static class PropertyUtil<TSource>
	{
		/// <summary>Gets the name of a property.</summary>
		/// <typeparam name="TResult">The type of the result.</typeparam>
		/// <param name="propertyExpression">The property expression.</param>
		/// <returns>A <see langword="string" /> containing the property name.</returns>
		/// <exception cref="ArgumentNullException">
		///   <paramref name="propertyExpression" /> is <see langword="null" />.
		/// </exception>
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
		[SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
		[SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes")]
		public static string GetPropertyName<TResult>(Expression<Func<TSource, TResult>> propertyExpression)
		{
			// Checked first so a null expression gives an ArgumentNullException rather than a
			// failure in the cast below.
			if (propertyExpression == null)
			{
				throw new ArgumentNullException("propertyExpression");
			}

			// Expects the body to be a direct member access. For example, x => x.Name gives
			// "Name".
			return (propertyExpression.Body as MemberExpression).Member.Name;
		}

		/// <summary>Gets the type's attribute value.</summary>
		/// <typeparam name="TAttribute">The type of the attribute.</typeparam>
		/// <typeparam name="TValue">The type of the value.</typeparam>
		/// <param name="valueSelector">The value selector.</param>
		/// <returns>An instance of <typeparamref name="TValue" />.</returns>
		/// <exception cref="ArgumentNullException">
		///   <paramref name="valueSelector" /> is <see langword="null" />.
		/// </exception>
		[SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes")]
		public static TValue GetAttributeValue<TAttribute, TValue>(Func<TAttribute, TValue> valueSelector)
			where TAttribute : Attribute
		{
			if (valueSelector == null)
			{
				throw new ArgumentNullException("valueSelector");
			}

			// Inherited attributes count too. When several match, only the first is used.
			var att = typeof(TSource).GetCustomAttributes(typeof(TAttribute), true).FirstOrDefault() as TAttribute;

			if (att != null)
			{
				return valueSelector(att);
			}

			// Without the attribute, the selector is never called and default(TValue) is returned,
			// for example null or 0.
			return default(TValue);
		}
	}
}
