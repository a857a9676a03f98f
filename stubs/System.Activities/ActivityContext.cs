// Stand-in for the UiPath Robot's System.Activities workflow runtime (used by the tests and the example), not the product.
namespace System.Activities
{
    using System.Collections.Generic;

    /// <summary>
    /// The environment of one run of an activity: its argument values and the workflow variables in scope.
    /// </summary>
    public class ActivityContext
    {
        private readonly Dictionary<Argument, object> _argumentValues = new Dictionary<Argument, object>();

        internal ActivityContext(WorkflowDataContext dataContext)
        {
            DataContext = dataContext;
        }

        /// <summary>
        /// The workflow variables in scope, as properties.
        /// </summary>
        public WorkflowDataContext DataContext { get; }

        /// <summary>
        /// Unlike System.Activities, which throws once a context's execution step has ended, this
        /// never checks whether the context is still in use.
        /// </summary>
        internal object GetArgumentValue(Argument argument)
        {
            lock (_argumentValues)
            {
                return _argumentValues.TryGetValue(argument, out var value) ? value : null;
            }
        }

        internal void SetArgumentValue(Argument argument, object value)
        {
            lock (_argumentValues)
            {
                _argumentValues[argument] = value;
            }
        }
    }
}
