namespace MIVONEX.RT.API.Activity
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using MIVONEX.RT.API.Interfaces;

    ///<summary>
    ///Sollections of Filter options to be passed to the WorkItemSelectDialog to filter the Work Items available for locking.
    ///</summary>
    [Obsolete("Please use the WorkItemSelectionDialogSettings class in MIVONEX.RT.API.UiExtensions. " +
        "This enum will be removed in version 3+", false)]
    public sealed class WorkItemSelectionDialogSettings
    {
        #region Private Member Variables
        private ISTGProcess _processLayer;
        private ISTGConfiguration _configurationLayer;
        /// <summary>
        /// The IDs and layers keep their defaults, 0 and null, until assigned, and nothing here
        /// validates them.
        /// </summary>
        private int _activityInstanceID;
        private int _activityTypeID;
        private int _processID;
        private int _workItemsPerPage;
        /// <summary>
        /// This stays IntPtr.Zero unless set, and then the selection dialog opens with no owner
        /// window.
        /// </summary>
        private IntPtr _parentWindowHandler;

        #endregion Private Member Variables

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkItemSelectionDialogSettings"/> class.
        /// </summary>
        public WorkItemSelectionDialogSettings()
        {
            // The documented default of 100 is set here and holds unless it is overwritten; the
            // setter does no range check.
            _workItemsPerPage = 100;
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        /// Gets or sets The Activity ProcessLayer.
        /// </summary>
        /// <value>The process layer.</value>
        public ISTGProcess ProcessLayer
        {
            get { return _processLayer; }
            set { _processLayer = value; }
        }

        /// <summary>
        /// Gets or sets The Activity configuration Layer.
        /// </summary>
        /// <value>The configuration layer.</value>
        public ISTGConfiguration ConfigurationLayer
        {
            get { return _configurationLayer; }
            set { _configurationLayer = value; }
        }

        /// <summary>
        /// Gets or sets the activity instance ID.
        /// </summary>
        /// <value>The activity instance ID.</value>
        public int ActivityInstanceID
        {
            get { return _activityInstanceID; }
            set { _activityInstanceID = value; }
        }

        /// <summary>
        /// Gets or sets the activity type ID.
        /// </summary>
        /// <value>The activity type ID.</value>
        public int ActivityTypeID
        {
            get { return _activityTypeID; }
            set { _activityTypeID = value; }
        }

        /// <summary>
        /// Gets or sets the process ID.
        /// </summary>
        /// <value>The process ID.</value>
        public int ProcessID
        {
            get { return _processID; }
            set { _processID = value; }
        }

        /// <summary>
        /// Gets or sets the name of the process.
        /// </summary>
        /// <value>The name of the process.</value>
        public string ProcessName { get; set; }

        /// <summary>
        /// Gets or sets the name of the activity instance.
        /// </summary>
        /// <value>The name of the activity instance.</value>
        public string ActivityInstanceName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating how many Work Items are displayed per page.
        /// This is the property value will change the behaviour of pagination.
        /// If not specified the default value is 100.
        /// </summary>
        /// <value>The work items per page.</value>
        public int WorkItemsPerPage
        {
            get { return _workItemsPerPage; }
            set { _workItemsPerPage = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating the Parent Window Handle.
        /// </summary>
        /// <value>The parent window handler.</value>
        public IntPtr ParentWindowHandler
        {
            get { return _parentWindowHandler; }
            set { _parentWindowHandler = value; }
        }

        /// <summary>
        /// Gets or sets how to filter external role assignments if the user doesn't
        /// have Workflow:AllWorkItems privileges. For system agent activities (or any
        /// other code that uses the platform's service account on backend activities)
        /// this property must be set to <c>Exact</c> for User and All types
        /// and a userName in the ExternalUser object.
        /// </summary>
        public WorkItemAssignmentFilterOptions ExternalUserRoleFiltering { get; set; }

        #endregion Public Properties
    }
}
