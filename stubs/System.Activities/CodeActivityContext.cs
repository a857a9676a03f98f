// Stand-in for the UiPath Robot's System.Activities workflow runtime (used by the tests and the example), not the product.
namespace System.Activities
{
    /// <summary>
    /// The context of a code activity.
    /// </summary>
    public class CodeActivityContext : ActivityContext
    {
        internal CodeActivityContext(WorkflowDataContext dataContext)
            : base(dataContext)
        {
        }
    }
}
