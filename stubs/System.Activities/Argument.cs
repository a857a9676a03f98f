// Stand-in for the UiPath Robot's System.Activities workflow runtime (used by the tests and the example), not the product.
namespace System.Activities
{
    /// <summary>
    /// The base of the arguments of an activity; their values live in the activity's context.
    /// </summary>
    public abstract class Argument
    {
        internal Argument()
        {
        }
    }
}
