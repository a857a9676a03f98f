namespace MIVONEX.RT.API.Activity
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Interop;
    using MIVONEX.Common.DTO;
    using MIVONEX.Common.Utilities;
    using MIVONEX.Common.Utilities.Activities;
    using MIVONEX.RT.API.Activity.ViewModels;
    using MIVONEX.RT.API.Activity.Views;
    using MIVONEX.RT.API.Interfaces;

    /// <summary>
    /// The base class for inheriting <see cref="ISTGExternalActivity"/>.
    /// </summary>
    /// <typeparam name="TActivityConfig">the type of the configuration object</typeparam>
    [SuppressMessage(
        "Microsoft.Design",
        "CA1063:ImplementIDisposableCorrectly")]
    public abstract class MIVONEXExternalAbstract<TActivityConfig> : ActivityConfigLoader<TActivityConfig>, ISTGExternalActivity where TActivityConfig : ActivityConfigBase<TActivityConfig>, new()
    {
        /// <summary>
        /// Loads the instance configuration.
        /// </summary>
        /// <param name="configurationLayer">The configuration layer.</param>
        /// <param name="activityInstanceId">The activity instance identifier.</param>
        /// <returns>The Activity configuration instance hydrated from the serialized data</returns>
        public TActivityConfig LoadInstanceConfig(ISTGConfiguration configurationLayer, int activityInstanceId)
        {
            // Checked before any call so the caller gets an ArgumentNullException naming the
            // parameter, not a NullReferenceException from the layer calls.
            if (configurationLayer == null)
            {
                throw new ArgumentNullException("configurationLayer");
            }

            DtoActivityInstanceInfo dtoInfo = configurationLayer.LoadActivityInstanceInfo(activityInstanceId);
            // The instance info loaded above is what locates the stored configuration, so these
            // two loads must stay in this order.
            DtoActivityInstanceConfiguration dtoConfig = configurationLayer.LoadActivityInstanceConfiguration(dtoInfo);

            // A null payload means the settings were never published from the designer; failing
            // here gives that message instead of an error from the stream conversion.
            if (dtoConfig.Configuration == null)
            {
                throw new InvalidOperationException("The settings of the activity must be published by initializing the settings in the designer. Currently, the settings do not exist.");
            }

            // Initialize fills ActivityConfiguration from the stream, so it has to run before the
            // property is returned.
            this.Initialize(dtoConfig.Configuration.ConvertToStream());

            return this.ActivityConfiguration;
        }

        /// <summary>
        /// List the Work Items available to the current user based on the settings provided.
        /// </summary>
        /// <param name="workItemSelectionDialogSettings">
        /// The Work Item Selection Dialog Settings.
        /// </param>
        /// <returns>If the user locks a WorkItem a reference to a DTO is returned can be used to create a instance of WorkItem.
        /// Otherwise returns null.
        /// </returns>
        [Obsolete("This method uses UI frameworks, it has been moved to " +
            "MIVONEX.RT.API.UiExtensions.LockWorkItemDialog.LockWorkItem. This method will be " +
            "removed in version 3+.", false)]
        public DtoWorkItemData LockWorkItem(WorkItemSelectionDialogSettings workItemSelectionDialogSettings)
        {
            if (workItemSelectionDialogSettings == null)
            {
                throw new ArgumentNullException("workItemSelectionDialogSettings");
            }

            DtoWorkItemData lockedWorkItem = null;

            AvailableWorkItemsViewModel dialogViewModel = new AvailableWorkItemsViewModel(workItemSelectionDialogSettings);
            dialogViewModel.SearchService = ClientFactory.Default.CreateSearchService();
            bool? lockDialogResult = showAvailableWorkItemsDialog(
                workItemSelectionDialogSettings.ParentWindowHandler,
                new WorkItemSelectDialog(),
                dialogViewModel);

            // ShowDialog returns a nullable bool; only an explicit true counts as a lock, so a
            // cancel or a plain close returns null.
            if (lockDialogResult.HasValue && lockDialogResult.Value)
            {
                lockedWorkItem = dialogViewModel.LockedWorkItem;
            }

            return lockedWorkItem;
        }

        private static bool? showAvailableWorkItemsDialog(
            IntPtr parentWindow,
            Window dialogWindow,
            AvailableWorkItemsViewModel dialogViewModel)
        {
            // The view model must be the data context before ShowDialog, which blocks until the
            // window closes.
            dialogWindow.DataContext = dialogViewModel;
            WindowInteropHelper helper;

            // A zero handle means no parent was given, and the dialog then opens without a Win32
            // owner; with a handle, the owner keeps the dialog above that native window.
            if (parentWindow != IntPtr.Zero)
            {
                helper = new WindowInteropHelper(dialogWindow);
                helper.Owner = parentWindow;
            }

            return dialogWindow.ShowDialog();
        }
    }
}
