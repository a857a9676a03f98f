/*
 * Conversions for values from ADO.NET providers that may represent GUIDs and whole numbers in
 * different ways. A GUID can arrive as a Guid or as raw bytes, and a numeric scalar can arrive as
 * decimal. GetNewConnection builds a fresh, unopened connection for the same provider and
 * connection string, and leaves opening and disposing it to the caller.
 */
using System;
using System.Data;
using System.Data.Common;
using MIVONEX.Common.Utilities.Logging;

namespace MIVONEX.Common.Utilities.Extensions
{
    public static class DBExtensions
    {
        /// <summary>
        /// Accepts a Guid, a byte array, or an object whose type is named OracleBinary and whose
        /// Value property holds the bytes. Any other type throws ArgumentException naming the value
        /// and its type. A byte array has to be 16 long for the Guid constructor to accept it.
        /// </summary>
        public static Guid GetValueAsGuid(this DbParameter param)
        {
            if (param == null)
            {
                throw new ArgumentNullException("param");
            }

            object value = param.Value;
            if (value.GetType() == typeof(Guid))
            {
                return (Guid)value;
            }
            if (value.GetType() == typeof(byte[]))
            {
                return new Guid((byte[])value);
            }
            // OracleBinary is matched by type name and its bytes are read through reflection, so
            // this code needs no reference to the provider's assembly.
            if (value.GetType().Name.Equals("OracleBinary", StringComparison.OrdinalIgnoreCase))
            {
                byte[] valueArray = value.GetType().GetProperty("Value").GetValue(value, null) as byte[];

                return new Guid(valueArray);
            }

            throw new ArgumentException(string.Format("Failed to convert value {0} of type {1} to GUID ", value.ToString(), value.GetType().Name));
        }

        /// <summary>
        /// Performs the same conversion as GetValueAsGuid for the reader column at index, but has
        /// no OracleBinary case.
        /// </summary>
        public static Guid GetGuidEx(this DbDataReader command, int index)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            object value = command.GetValue(index);
            if (value.GetType() == typeof(Guid))
            {
                return (Guid)value;
            }
            if (value.GetType() == typeof(byte[]))
            {
                return new Guid((byte[])value);
            }

            throw new ArgumentException(string.Format("Failed to convert value {0} of type {1} to GUID ", value.ToString(), value.GetType().Name));
        }

        public static DbConnection GetNewConnection(this DbConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            // GetFactory resolves the factory from the connection's own type, so the new
            // connection belongs to the same provider.
            DbProviderFactory factory = DbProviderFactories.GetFactory(connection);
            var resultConnection = factory.CreateConnection();
            resultConnection.ConnectionString = connection.ConnectionString;
            return resultConnection;
        }

        /// <summary>
        /// Whole decimal results are narrowed. For example, 42m becomes int 42, and 3000000000m
        /// exceeds Int32 so it becomes long 3000000000. A value such as 2.5m, or a whole number
        /// beyond the Int64 range, stays decimal. Null and non-decimal results pass through
        /// unchanged.
        /// </summary>
        public static object ExecuteScalarEx(this DbCommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            object result = command.ExecuteScalar();
            if (result != null && result.GetType() == typeof(Decimal))
            {
                if ((decimal)result == Decimal.Floor((decimal)result))
                {
                    if ((decimal)result <= Int32.MaxValue && (decimal)result >= Int32.MinValue)
                    {
                        result = Decimal.ToInt32((decimal)result);
                    }
                    else if ((decimal)result <= Int64.MaxValue && (decimal)result >= Int64.MinValue)
                    {
                        result = Decimal.ToInt64((decimal)result);
                    }
                }
            }

            return result;
        }
    }
}
