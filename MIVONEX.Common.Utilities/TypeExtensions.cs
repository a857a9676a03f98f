/*
 * Reflection helpers that find the IDictionary<TKey, TValue> forms a type implements and return
 * them as key/value type pairs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace MIVONEX.Common.Utilities
{
    public static class TypeExtensions
    {
        public static IEnumerable<Type> GetInterfacesAndSelf(this Type type)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            // GetInterfaces on an interface omits the interface itself, so it is added in front; a
            // class type itself is never returned.
            if (type.IsInterface)
                return new[] { type }.Concat(type.GetInterfaces());
            else
                return type.GetInterfaces();
        }

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "It is required to have such signature")]
        public static IEnumerable<KeyValuePair<Type, Type>> GetDictionaryKeyValueTypes(this Type type)
        {
            // Yields one pair per closed IDictionary<,> found; Dictionary<int, string> gives the
            // single pair (int, string), while a type implementing no such interface gives none.
            foreach (Type intType in type.GetInterfacesAndSelf())
            {
                if (intType.IsGenericType && intType.GetGenericTypeDefinition() == typeof(IDictionary<,>))
                {
                    var args = intType.GetGenericArguments();
                    if (args.Length == 2)
                    {
                        yield return new KeyValuePair<Type, Type>(args[0], args[1]);
                    }
                }
            }
        }
    }
}
