using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using MIVONEX.Common.DTO;
using System.Diagnostics.CodeAnalysis;

namespace MIVONEX.RT.API.Document.Model
{
    /// <summary>
    /// Represents a restricted system registry for document properties types
    /// </summary>
    internal static class TypesRegistry
    {
        /// <summary>
        /// Lock object to synchronize short type/type registration and dictionaries
        /// </summary>
        private static readonly object _lock = new object();

        /// <summary>
        /// Maps types to short type codes.
        /// </summary>
        private static readonly ConcurrentDictionary<string, string> _typeToShortTypeDictionary =
            new ConcurrentDictionary<string, string>();

        /// <summary>
        /// Maps short type codes to types.
        /// </summary>
        private static readonly ConcurrentDictionary<string, string> _shortTypeToTypeDictionary =
            new ConcurrentDictionary<string, string>();

        /// <summary>
        /// Holds cached types by their string representation.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Type> _typecache = new ConcurrentDictionary<string, Type>();

        /// <summary>
        /// Initializes the <see cref="TypesRegistry"/> class.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "The types must be registered only once and this is the optimal place to do it.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "As this is the central place where all types should be registered, we can't reduce the class coupling here.")]
        static TypesRegistry()
        {
            // predefined types
            _typecache.TryAdd("Int", typeof(int));
            _typecache.TryAdd("Double", typeof(double));
            _typecache.TryAdd("Bool", typeof(bool));
            _typecache.TryAdd("String", typeof(string));
            _typecache.TryAdd("Stream", typeof(Stream));
            _typecache.TryAdd("FStream", typeof(FileStream));
            _typecache.TryAdd("MStream", typeof(MemoryStream));

            //Custom value authorized types
            _typecache.TryAdd("Documents", typeof(List<MIVONEXDocument>));
            _typecache.TryAdd("Pages", typeof(List<MIVONEXPage>));
            _typecache.TryAdd("Page", typeof(MIVONEXPage));
            _typecache.TryAdd("Medias", typeof(List<MIVONEXMedia>));
            _typecache.TryAdd("Media", typeof(MIVONEXMedia));
            _typecache.TryAdd("MediaType", typeof(DtoMediaType));
            _typecache.TryAdd("Tables", typeof(List<MIVONEXTable>));
            _typecache.TryAdd("Table", typeof(MIVONEXTable));
            _typecache.TryAdd("TableDef", typeof(MIVONEXTableDefinition));
            _typecache.TryAdd("ColumnDefs", typeof(List<MIVONEXColumnDefinition>));
            _typecache.TryAdd("ColumnDef", typeof(MIVONEXColumnDefinition));
            _typecache.TryAdd("DataType", typeof(DtoMIVONEXDataType));
            _typecache.TryAdd("Rows", typeof(List<MIVONEXRow>));
            _typecache.TryAdd("Row", typeof(MIVONEXRow));
            _typecache.TryAdd("Cells", typeof(List<MIVONEXCell>));
            _typecache.TryAdd("Cell", typeof(MIVONEXCell));
            _typecache.TryAdd("Rectangle", typeof(MIVONEXRectangle));
            _typecache.TryAdd("Location", typeof(MIVONEXLocation));
            _typecache.TryAdd("ImageLocation", typeof(MIVONEXImageBasedLocation));
            _typecache.TryAdd("TimeLocation", typeof(MIVONEXTimeBasedLocation));
            _typecache.TryAdd("TextLocation", typeof(MIVONEXTextBasedLocation));
            _typecache.TryAdd("Fields", typeof(List<MIVONEXField>));
            _typecache.TryAdd("Field", typeof(MIVONEXField));
            _typecache.TryAdd("Extensions", typeof(List<MIVONEXExtensionStream>));
            _typecache.TryAdd("Extension", typeof(MIVONEXExtensionStream));
            _typecache.TryAdd("CustomValues", typeof(List<MIVONEXCustomValue>));
            _typecache.TryAdd("CustomValue", typeof(MIVONEXCustomValue));
            _typecache.TryAdd("Guid", typeof(Guid));
            _typecache.TryAdd("Guids", typeof(List<Guid>));
            _typecache.TryAdd("PageLocations", typeof(List<MIVONEXPageLocation>));
            _typecache.TryAdd("ImagePageLocation", typeof(MIVONEXImageBasedPageLocation));
            _typecache.TryAdd("TimePageLocation", typeof(MIVONEXTimeBasedPageLocation));
            _typecache.TryAdd("TextPageLocation", typeof(MIVONEXTextBasedPageLocation));
            _typecache.TryAdd("Alternatives", typeof(MIVONEXAlternatives));
            _typecache.TryAdd("Alternative", typeof(MIVONEXAlternative));
            _typecache.TryAdd("Value", typeof(MIVONEXValue));
            _typecache.TryAdd("Rectangles", typeof(List<MIVONEXRectangle>));
            _typecache.TryAdd("FieldDefs", typeof(List<MIVONEXFieldDefinition>));
            _typecache.TryAdd("FieldDef", typeof(MIVONEXFieldDefinition));
            _typecache.TryAdd("TableDefs", typeof(List<MIVONEXTableDefinition>));
            // TableDef, ColumnDefs, ColumnDef and DataType are already added above. TryAdd returns
            // false for an existing key, so these repeats leave the first entries unchanged.
            _typecache.TryAdd("TableDef", typeof(MIVONEXTableDefinition));
            _typecache.TryAdd("ColumnDefs", typeof(List<MIVONEXColumnDefinition>));
            _typecache.TryAdd("ColumnDef", typeof(MIVONEXColumnDefinition));
            _typecache.TryAdd("DataType", typeof(DtoMIVONEXDataType));

            // Runs after all TryAdd calls so every predefined key becomes the short name of its
            // type's full name, e.g. "Int" for "System.Int32". For the generic lists the full name
            // includes the assembly-qualified type arguments.
            foreach (KeyValuePair<string, Type> pair in _typecache)
            {
                RegisterShortType(pair.Key, pair.Value.FullName);
            }
        }

        /// <summary>
        /// Registers a conversion from the type to a short string representation.
        /// </summary>
        /// <param name="shortType">The short type string.</param>
        /// <param name="type">The type the string maps to.</param>
        private static void RegisterShortType(string shortType, string type)
        {
            // The lock makes the two TryAdd calls one step with respect to other registrations;
            // the lookup methods read without taking it.
            lock (_lock)
            {
                // TryAdd keeps the first mapping, so if two short names share a full type name,
                // the reverse lookup keeps whichever was registered first.
                _typeToShortTypeDictionary.TryAdd(type, shortType);
                _shortTypeToTypeDictionary.TryAdd(shortType, type);
            }
        }

        /// <summary>
        /// Converts a type representation to a short type representation.
        /// </summary>
        /// <param name="type">The type of the type string.</param>
        /// <returns>Returns a short type of the type. If no short type is registered it returns the type.</returns>
        internal static string TypeToShortType(string type)
        {
            string res;
            // Unregistered names pass through unchanged, so the result is always usable as a type
            // string.
            if (_typeToShortTypeDictionary.TryGetValue(type, out res))
                return res;

            return type;
        }

        /// <summary>
        /// Converts a short type representation to a type representation.
        /// </summary>
        /// <param name="shortType">The short type of the type string.</param>
        /// <returns>Returns a type representation. If no type is registered it returns null.</returns>
        internal static string ShortTypeToType(string shortType)
        {
            string res;
            if (_shortTypeToTypeDictionary.TryGetValue(shortType, out res))
                return res;

            // Null, not the input, signals an unknown short name; TypeFromCache relies on that to
            // keep the string it was given.
            return null;
        }

        /// <summary>
        /// Registers a type to have available in cache under a type string.
        /// </summary>
        /// <param name="typeString">The type string.</param>
        /// <returns>Returns the type found in the cache if it exists. Otherwise it creates it.</returns>
        internal static Type TypeFromCache(string typeString)
        {
            // An empty string is rejected with the same ArgumentNullException as null.
            if (string.IsNullOrEmpty(typeString))
                throw new ArgumentNullException("typeString", "Type string must be passed");

            // Short names are swapped for the full name before the lookup, so "Int" becomes
            // "System.Int32" and is resolved and cached under that key on first use.
            string shortType = ShortTypeToType(typeString);
            if (shortType != null)
                typeString = shortType;

            // Under concurrent calls for the same key GetOrAdd may run the factory more than once,
            // but only one result is stored. If the factory throws nothing is stored, so a failed
            // name is tried again on the next call.
            return _typecache.GetOrAdd(typeString, (name) =>
            {
                // First attempt: case-insensitive, without throwing, with the resolvers below for
                // the assembly and type parts of the name.
                Type tp = TypeSpec.Parse(name).Resolve(AssemblyResolver, TypeResolver, false, ignoreCase: true);

                if (tp == null)
                {
                    // For cached external types, we FIRST check if they are already loaded
                    tp = Type.GetType(name);

                    // Try looking through all assemblies explicitly for the type if the default logic fails
                    if (tp == null)
                    {
                        // Scans the assemblies already loaded in the domain in GetAssemblies
                        // order; the first case-insensitive match wins.
                        tp = AppDomain.CurrentDomain.GetAssemblies()
                            .Select(a => a.GetType(name, false, ignoreCase: true)).FirstOrDefault(tp1 => tp1 != null);
                    }

                    // No resolution path found the type; the name is carried in the exception.
                    if (tp == null)
                        throw new TypeInitializationException(name, null);
                }
                return tp;
            });
        }
        /// <summary>
        /// Assembly resolver mechanism
        /// </summary>
        /// <param name="arg">The argument name to resolve</param>
        /// <returns>Returns the assembly with the specified name</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods", MessageId = "System.Reflection.Assembly.LoadWithPartialName")]
        private static Assembly AssemblyResolver(AssemblyName arg)
        {
            // Only the simple name is used, so version, culture and public key token of the
            // requested name play no part.
            return Assembly.LoadWithPartialName(arg.Name);
        }

        /// <summary>
        /// Type resolver mechanism
        /// </summary>
        /// <param name="assembly">The assembly</param>
        /// <param name="type">The type to look for</param>
        /// <param name="ignoreCase">Specifies whether case should be ignored or not</param>
        /// <returns>Returns the type found in the specified assembly if the assembly is not null, otherwise r
        /// eturns the type found by its registered name</returns>
        private static Type TypeResolver(Assembly assembly, string type, bool ignoreCase)
        {
            // A null assembly means the type name carried no assembly part, so the loaded
            // assemblies are searched instead.
            if (assembly == null)
            {
                // For cached external types, we FIRST check if they are already loaded
                var tp = Type.GetType(type, false, ignoreCase);

                // Try looking through all assemblies explicitly for the type if the default logic fails
                if (tp == null)
                {
                    tp = AppDomain.CurrentDomain.GetAssemblies()
                        .Select(a => a.GetType(type, false, ignoreCase)).FirstOrDefault(tp1 => tp1 != null);
                }

                return tp;
            }
            // With an assembly given, the lookup is limited to it and returns null when the type
            // is not there.
            return assembly.GetType(type, false, ignoreCase);
        }
    }
}
