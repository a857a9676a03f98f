using System;
using System.Reflection;

namespace MIVONEX.RT.API.Document.Model
{
    /// <summary>
    /// A type name written in the document xml, resolved with custom assembly and type resolvers.
    /// </summary>
    internal sealed class TypeSpec
    {
        /// <summary>
        /// Kept as written; Parse does no validation, so a malformed name only shows up when
        /// Resolve runs.
        /// </summary>
        private readonly string _typeName;

        private TypeSpec(string typeName)
        {
            _typeName = typeName;
        }

        /// <summary>
        /// Creates the spec of an assembly-qualified or plain type name.
        /// </summary>
        internal static TypeSpec Parse(string typeName)
        {
            return new TypeSpec(typeName);
        }

        /// <summary>
        /// Resolves the type, using the resolvers for the assembly and the type.
        /// </summary>
        internal Type Resolve(Func<AssemblyName, Assembly> assemblyResolver, Func<Assembly, string, bool, Type> typeResolver, bool throwOnError, bool ignoreCase)
        {
            // With throwOnError false, a name that cannot be resolved yields null instead of an
            // exception.
            return Type.GetType(_typeName, assemblyResolver, typeResolver, throwOnError, ignoreCase);
        }
    }
}
