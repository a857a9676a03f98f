namespace Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Exceptions
{
    using System;
    using System.Text;

    public static class ExceptionExtensions
    {
        /// <summary>
        /// The message of the exception followed by those of its inner exceptions, one a line.
        /// </summary>
        public static string GetFullMessage(this Exception exception)
        {
            var builder = new StringBuilder();
            for (var current = exception; current != null; current = current.InnerException)
            {
                // Puts a line break only between messages, so there is none at the end. A null
                // exception gives an empty string.
                if (builder.Length > 0)
                {
                    builder.AppendLine();
                }

                builder.Append(current.Message);
            }

            return builder.ToString();
        }
    }
}
