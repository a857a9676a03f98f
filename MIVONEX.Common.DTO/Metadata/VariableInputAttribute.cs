/*
 * Marks a property, at most once and without inheritance, with whether it may take a variable and
 * which input type that variable uses. Both values are fixed at construction and exposed
 * read-only, with the input type exposed under the name VariableValue.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace MIVONEX.Common.DTO.Metadata
{
    [SuppressMessage("Microsoft.Design", "CA1019:DefineAccessorsForAttributeArguments")]
    [AttributeUsageAttribute(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class VariableInputAttribute : Attribute
    {
        private readonly bool _useVariable;
        public bool UseVariable { get { return _useVariable; } }

        private readonly InputType _variableType;
        public InputType VariableValue { get { return _variableType; } }

        public VariableInputAttribute(bool useVariable, InputType variableType)
        {
            _useVariable = useVariable;
            _variableType = variableType;
        }
    }
}
