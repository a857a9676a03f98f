// Stand-in for the UiPath Robot's System.Activities workflow runtime (used by the tests and the example), not the product.
namespace System.Activities
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Threading;

    /// <summary>
    /// Runs an activity as the robot does: binds its arguments, runs BeginExecute, waits for the callback, runs EndExecute.
    /// </summary>
    public static class WorkflowInvoker
    {
        /// <summary>
        /// Runs an asynchronous code activity. An input named after an In argument binds to it; every other input is a
        /// workflow variable in scope, seen through <see cref="ActivityContext.DataContext"/> and typed by its initial value.
        /// Returns the Out arguments and the variables' final values.
        /// </summary>
        public static IDictionary<string, object> Invoke(Activity workflow, IDictionary<string, object> inputs)
        {
            if (!(workflow is AsyncCodeActivity activity))
            {
                throw new ArgumentException("This runtime runs asynchronous code activities only.", nameof(workflow));
            }

            inputs = inputs ?? new Dictionary<string, object>();
            var arguments = workflow.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => typeof(Argument).IsAssignableFrom(p.PropertyType) && p.CanRead && p.CanWrite)
                .ToList();
            var variables = inputs.Where(i => arguments.All(a => a.Name != i.Key)).ToDictionary(i => i.Key, i => i.Value);
            var context = new AsyncCodeActivityContext(new WorkflowDataContext(variables));

            foreach (var property in arguments)
            {
                var argument = (Argument)property.GetValue(workflow);
                if (argument == null)
                {
                    argument = (Argument)Activator.CreateInstance(property.PropertyType);
                    property.SetValue(workflow, argument);
                }

                if (argument is InArgument)
                {
                    if (inputs.TryGetValue(property.Name, out var value))
                    {
                        context.SetArgumentValue(argument, value);
                    }
                    else if (property.IsDefined(typeof(RequiredArgumentAttribute), true))
                    {
                        throw new ArgumentException($"The values provided for the root activity's arguments did not satisfy the root activity's requirements:\n'{workflow.DisplayName}': Value for a required activity argument '{property.Name}' was not supplied.", nameof(inputs));
                    }
                }
            }

            using (var completed = new ManualResetEventSlim())
            {
                var result = activity.RunBeginExecute(context, r => completed.Set(), null);
                completed.Wait();
                activity.RunEndExecute(context, result);
            }

            var outputs = new Dictionary<string, object>();
            foreach (var property in arguments.Where(p => typeof(OutArgument).IsAssignableFrom(p.PropertyType)))
            {
                var type = property.PropertyType.GetGenericArguments()[0];
                outputs[property.Name] = context.GetArgumentValue((Argument)property.GetValue(workflow))
                    ?? (type.IsValueType ? Activator.CreateInstance(type) : null);
            }

            foreach (var variable in variables)
            {
                outputs[variable.Key] = variable.Value;
            }

            return outputs;
        }
    }
}
