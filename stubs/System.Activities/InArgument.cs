// Stand-in for the UiPath Robot's System.Activities workflow runtime (used by the tests and the example), not the product.
namespace System.Activities
{
    /// <summary>
    /// The base of the input arguments.
    /// </summary>
    public abstract class InArgument : Argument
    {
        internal InArgument()
        {
        }
    }

    /// <summary>
    /// An input argument of type <typeparamref name="T"/>.
    /// </summary>
    public sealed class InArgument<T> : InArgument
    {
        public InArgument()
        {
        }

        /// <summary>
        /// The value bound to the argument in this context, or the default of <typeparamref name="T"/> when none is.
        /// </summary>
        public T Get(ActivityContext context)
        {
            var value = context.GetArgumentValue(this);
            return value == null ? default(T) : (T)value;
        }
    }
}
