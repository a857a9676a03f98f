/*
 * Keeps a table of type and property-name pairs and hides the matching properties when Json.NET
 * builds contracts. Register names before the resolver first serializes a type, since Json.NET
 * caches each type's contract.
 */
namespace Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Infrastructure
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Serialization;

    /// <summary>
    /// A contract resolver that leaves out the listed properties of the listed types.
    /// </summary>
    public class PropertyIgnoreSerializerContractResolver : DefaultContractResolver
    {
        private readonly Dictionary<Type, HashSet<string>> _ignores = new Dictionary<Type, HashSet<string>>();

        public void AddPropertyToIgnore(Type type, string propertyName)
        {
            if (!_ignores.TryGetValue(type, out var names))
            {
                names = new HashSet<string>();
                _ignores.Add(type, names);
            }

            // Registering the same name twice leaves one entry in the set.
            names.Add(propertyName);
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            // Matches on the declaring type, so an inherited property must be registered under its
            // base type; the name compared is the JSON name.
            if (_ignores.TryGetValue(property.DeclaringType, out var names) && names.Contains(property.PropertyName))
            {
                property.ShouldSerialize = _ => false;
                property.Ignored = true;
            }

            return property;
        }
    }
}
