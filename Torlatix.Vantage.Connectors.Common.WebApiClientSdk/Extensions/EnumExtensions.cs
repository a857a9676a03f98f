namespace Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Extensions
{
    using System;

    public static class EnumExtensions
    {
        /// <summary>
        /// Converts an enum value to the member of the same name in <typeparamref name="TTarget"/>.
        /// </summary>
        public static TTarget ConvertByName<TTarget>(this Enum source, bool ignoreCase)
            where TTarget : struct
        {
            // Throws ArgumentException when TTarget has no member of that name. An unnamed numeric
            // value appears as digits and is parsed as a number.
            return (TTarget)Enum.Parse(typeof(TTarget), source.ToString(), ignoreCase);
        }
    }
}
