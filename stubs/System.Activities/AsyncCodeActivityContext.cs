// Stand-in for the UiPath Robot's System.Activities workflow runtime (used by the tests and the example), not the product.
namespace System.Activities
{
    /// <summary>
    /// The context of an asynchronous code activity, carrying its state from BeginExecute to EndExecute.
    /// </summary>
    public sealed class AsyncCodeActivityContext : CodeActivityContext
    {
        internal AsyncCodeActivityContext(WorkflowDataContext dataContext)
            : base(dataContext)
        {
        }

        public object UserState { get; set; }
    }
}
