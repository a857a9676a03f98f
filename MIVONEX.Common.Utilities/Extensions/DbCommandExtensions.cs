/*
 * Helpers for building ADO.NET commands. AddParameter creates a parameter through the command's
 * own provider, sets its name, type and value, and adds it to the command. SetCommandTimeout sets
 * the timeout in seconds.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using MIVONEX.Common.Utilities.Logging;

namespace MIVONEX.Common.Utilities.Extensions
{
    internal static class DbCommandExtensions
    {
        public static void AddParameter<T>(this DbCommand command, string name, DbType type, T value)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            AddParameter(command, name, type, value, 0);
        }

        /// <summary>
        /// A size of 0, which the shorter overload passes, leaves the provider's default Size
        /// untouched.
        /// </summary>
        public static void AddParameter<T>(this DbCommand command, string name, DbType type, T value, int size)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            var param = command.CreateParameter();
            param.ParameterName = name;
            param.DbType = type;
            param.Value = value;
            if (size != 0)
            {
                param.Size = size;
            }
            command.Parameters.Add(param);
        }

        public static void SetCommandTimeout(this DbCommand command, int timeout = 120)
        {
            if (command != null)
            {
                // A connection whose type is named SqlCeConnection always gets 0 instead of the
                // requested value. A null command is ignored.
                command.CommandTimeout = command.Connection.GetType().Name == "SqlCeConnection" ? 0 : timeout;
            }
        }
    }
}
