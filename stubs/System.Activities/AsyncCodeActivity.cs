// Stand-in for the UiPath Robot's System.Activities workflow runtime (used by the tests and the example), not the product.
namespace System.Activities
{
    /// <summary>
    /// An activity that runs its work asynchronously between BeginExecute and EndExecute.
    /// </summary>
    public abstract class AsyncCodeActivity : Activity
    {
        protected AsyncCodeActivity()
        {
        }

        protected abstract IAsyncResult BeginExecute(AsyncCodeActivityContext context, AsyncCallback callback, object state);

        protected abstract void EndExecute(AsyncCodeActivityContext context, IAsyncResult result);

        internal IAsyncResult RunBeginExecute(AsyncCodeActivityContext context, AsyncCallback callback, object state) => BeginExecute(context, callback, state);

        internal void RunEndExecute(AsyncCodeActivityContext context, IAsyncResult result) => EndExecute(context, result);
    }
}
