namespace MIVONEX.RT.API.Activity.ViewModels
{
    using MIVONEX.Common.DTO;

    /// <summary>
    /// View model for a single activity instance, optionally showing its process version.
    /// </summary>
    internal class ActivityInstanceViewModel : ViewModelBase
    {
        #region Private Members

        private DtoActivityInstanceInfo _activity;
        private bool _versioned;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivityInstanceViewModel"/> class.
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <param name="versioned">if set to <c>true</c> [versioned].</param>
        public ActivityInstanceViewModel(DtoActivityInstanceInfo activity, bool versioned = false)
        {
            // The activity is not checked for null, and every property reads from it.
            this._activity = activity;
            this._versioned = versioned;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets the Activity ID.
        /// </summary>
        public int ActivityInstanceID
        {
            get { return this._activity.ActivityInstanceID; }
        }

        /// <summary>
        /// Gets the Name of the Activity Instance.
        /// </summary>
        public string ActivityInstanceName
        {
            get
            {
                // With versioning on, an instance "Approve" in process "Orders" 2.1 shows as
                // "Approve (Orders 2.1)"; otherwise it shows just "Approve". Process must be set
                // when versioned.
                return this._activity.ActivityInstanceName +
                    (this._versioned ?
                        string.Format(" ({0} {1}.{2})",
                        this._activity.Process.ProcessName,
                        this._activity.Process.ProcessVersionMajor,
                        this._activity.Process.ProcessVersionMinor) :
                        string.Empty);
            }
        }
        #endregion
    }
}
