namespace Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Infrastructure
{
    using System;

    /// <summary>
    /// Checks the parameters an activity was given.
    /// </summary>
    public class Validator
    {
        /// <summary>
        /// Holds no state, so one instance serves every caller.
        /// </summary>
        public static Validator Default { get; } = new Validator();

        /// <summary>
        /// Throws when the value is null, empty or white space.
        /// </summary>
        public void ValidateParam(string value, string name)
        {
            // Empty and white-space-only strings are rejected just like null.
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", name);
            }
        }

        /// <summary>
        /// Throws when the value is not a positive identifier.
        /// </summary>
        public void ValidateParam(int value, string name)
        {
            // Zero and negative values are rejected, and the exception carries the rejected value.
            if (value <= 0)
            {
                throw new ArgumentOutOfRangeException(name, value, "Value must be greater than zero.");
            }
        }
    }
}
