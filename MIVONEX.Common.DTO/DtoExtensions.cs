using MIVONEX.Common.DTO.Interfaces;
using System;
using System.Diagnostics.CodeAnalysis;

namespace MIVONEX.Common.DTO
{
	/// <summary>
	/// Extension methods for dto-s
	/// </summary>
	public static class DtoExtensions
	{
		/// <summary>
		/// Validates the argument against null references.
		/// </summary>
		/// <typeparam name="A"></typeparam>
		/// <typeparam name="B"></typeparam>
		/// <param name="item">The item.</param>
		/// <param name="dtoObject">The dto object.</param>
		/// <exception cref="System.ArgumentNullException">dtoObject</exception>
		[SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "item", Justification = "This is an extension method")]
		public static void ValidateArgument<A, B>(this IDtoConvertable<A, B> item, A dtoObject)
		{
			// item is unused and only binds the call to IDtoConvertable<A, B>. When A is a
			// non-nullable value type, this check is never true.
			if (dtoObject == null)
			{
				throw new ArgumentNullException("dtoObject");
			}
		}
	}
}
