// Stand-in for the UiPath Robot's System.Activities workflow runtime (used by the tests and the example), not the product.
namespace System.Activities
{
    /// <summary>
    /// The base of the output arguments.
    /// </summary>
    public abstract class OutArgument : Argument
    {
        internal OutArgument()
        {
        }
    }

    /// <summary>
    /// An output argument of type <typeparamref name="T"/>.
    /// </summary>
    public sealed class OutArgument<T> : OutArgument
    {
        public OutArgument()
        {
        }

        /// <summary>
        /// Sets the value of the argument in this context.
        /// </summary>
        public void Set(ActivityContext context, T value)
        {
            context.SetArgumentValue(this, value);
        }
    }
}
