// Stand-in for the UiPath Robot's System.Activities workflow runtime (used by the tests and the example), not the product.
namespace System.Activities
{
    /// <summary>
    /// The base of every activity.
    /// </summary>
    public abstract class Activity
    {
        private string _displayName;

        protected Activity()
        {
        }

        /// <summary>
        /// The name shown for the activity; the name of its type unless set.
        /// </summary>
        public string DisplayName
        {
            get => _displayName ?? GetType().Name;
            set => _displayName = value;
        }
    }
}
