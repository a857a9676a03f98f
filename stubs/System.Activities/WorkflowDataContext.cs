// Stand-in for the UiPath Robot's System.Activities workflow runtime (used by the tests and the example), not the product.
namespace System.Activities
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// The workflow variables in scope of an activity, each as a property typed by its initial value.
    /// </summary>
    public sealed class WorkflowDataContext : CustomTypeDescriptor
    {
        private readonly PropertyDescriptorCollection _properties;

        internal WorkflowDataContext(IDictionary<string, object> variables)
        {
            _properties = new PropertyDescriptorCollection(
                variables.Select(v => (PropertyDescriptor)new VariableDescriptor(variables, v.Key, v.Value?.GetType() ?? typeof(object))).ToArray());
        }

        public override PropertyDescriptorCollection GetProperties() => _properties;

        /// <summary>
        /// Reads and writes one variable of the dictionary.
        /// </summary>
        private sealed class VariableDescriptor : PropertyDescriptor
        {
            private readonly IDictionary<string, object> _variables;

            public VariableDescriptor(IDictionary<string, object> variables, string name, Type type)
                : base(name, null)
            {
                _variables = variables;
                PropertyType = type;
            }

            public override Type ComponentType => typeof(WorkflowDataContext);

            public override bool IsReadOnly => false;

            public override Type PropertyType { get; }

            public override bool CanResetValue(object component) => false;

            public override object GetValue(object component)
            {
                lock (_variables)
                {
                    return _variables[Name];
                }
            }

            public override void SetValue(object component, object value)
            {
                lock (_variables)
                {
                    _variables[Name] = value;
                }

                OnValueChanged(component, EventArgs.Empty);
            }

            public override void ResetValue(object component) => SetValue(component, PropertyType.IsValueType ? Activator.CreateInstance(PropertyType) : null);

            public override bool ShouldSerializeValue(object component) => true;
        }
    }
}
