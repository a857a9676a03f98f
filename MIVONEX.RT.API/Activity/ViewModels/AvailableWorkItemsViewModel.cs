using MIVONEX.Common.DTO;
using MIVONEX.RT.API.Activity.Views;
using MIVONEX.RT.API.Interfaces;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace MIVONEX.RT.API.Activity.ViewModels
{
    /// <summary>
    /// Backs the dialog that lists work items. It locks the one the user opens, then asks its view
    /// to close.
    /// </summary>
    internal class AvailableWorkItemsViewModel : ViewModelBase, IRequestCloseViewModel
    {
        private WorkItemSelectionDialogSettings _settings;
        private DtoWorkItemData _retWI;
        private WorkItemsViewModel _workItemsViewModel;
        private FilterViewModel _filterViewModel;
        private DelegateCommand _SearchCommand;
        private DelegateCommand _openWorkItemCommand;
        public event EventHandler RequestClose;
        private bool _isLoading;

        public WorkItemSelectionDialogSettings Settings
        {
            get { return _settings; }
            set { _settings = value; }
        }

        /// <summary>
        /// Null until a lock succeeds and is confirmed to be the selected item.
        /// </summary>
        public DtoWorkItemData LockedWorkItem { get { return _retWI; } }

        public FilterViewModel FilterViewModel
        {
            get
            {
                return _filterViewModel;
            }
            set
            {
                if (_filterViewModel != value)
                {
                    _filterViewModel = value;
                    OnPropertyChanged(() => FilterViewModel);
                }
            }
        }

        /// <summary>
        /// Read only when the first search creates the FilterViewModel.
        /// </summary>
        public ISTGSearch SearchService { get; set; }

        public AvailableWorkItemsViewModel(WorkItemSelectionDialogSettings workItemSelectionDialogSettings)
        {
            if (workItemSelectionDialogSettings == null)
            {
                throw new ArgumentNullException("workItemSelectionDialogSettings");
            }
            _settings = workItemSelectionDialogSettings;

            _retWI = null;
            // Must exist before the search below starts, since both the search command's
            // CanExecute and SearchCommand_Execute use it.
            _workItemsViewModel = new WorkItemsViewModel(_settings, this);

            // start initial search right away
            SearchCommand.Execute(null);
        }

        /// <summary>
        /// ViewModel for the work item grid.
        /// </summary>
        public WorkItemsViewModel WorkItemsViewModel
        {
            get { return _workItemsViewModel; }
            set { _workItemsViewModel = value; }
        }

        /// <summary>
        /// Reloads the work items from the Process Repository
        /// </summary>
        public ICommand SearchCommand
        {
            get
            {
                if (_SearchCommand == null)
                {
                    // The command reports that it can't run while the grid is loading.
                    _SearchCommand = new DelegateCommand(SearchCommand_Execute, () => !WorkItemsViewModel.IsLoading);
                }
                return _SearchCommand;
            }
        }

        /// <summary>
        /// Open the selected work item in its editor.
        /// </summary>
        public ICommand OpenWorkItemCommand
        {
            get
            {
                if (_openWorkItemCommand == null)
                {
                    _openWorkItemCommand = new DelegateCommand(OpenWorkItemCommand_Execute, OpenWorkItemCommand_CanExecute);
                }
                return _openWorkItemCommand;
            }
        }

        internal void SearchCommand_Execute()
        {
            // Set before the task starts so the loading state shows at once; of the code here,
            // only the failure path below clears it.
            WorkItemsViewModel.IsLoading = true;
            WorkItemsViewModel.ProgressText = Properties.Resources.WorkItemsViewModel_ProgressText_Loading;
            Task.Run(() =>
            {
                // The filter is created on the first search, on the worker thread. Later searches
                // reuse it with its current criteria.
                if (FilterViewModel == null)
                {
                    FilterViewModel = new FilterViewModel(_settings, SearchService);
                }

                DtoWorkItemSelectQuery query = FilterViewModel.GetSelectQuery();
                WorkItemsViewModel.LoadData(query);

            }).ContinueWith((previousTask) =>
            {
                // Faults from creating the filter, building the query or LoadData all land here.
                // This continuation runs on a pool thread, not the UI thread.
                if (previousTask.IsFaulted) // We received Exceptions
                {
                    WorkItemsViewModel.IsLoading = false;

                    string strMessageBoxText = "";
                    //Exception raised by the never ending Task. Let's notify the user.  
                    if (previousTask.Exception != null)
                    {
                        // One line per inner exception, e.g. two failures give a newline, the
                        // first message, a newline and the second.
                        foreach (Exception ex in previousTask.Exception.InnerExceptions)
                        {
                            strMessageBoxText = string.Format("{0}{1}{2}", 
                                strMessageBoxText, Environment.NewLine, ex.Message);
                        }
                    }
                    else
                    {
                        strMessageBoxText = previousTask.Exception.Message;
                    }

                    showMessageBox(
                        string.Format("An error occurred while searching for work items.{0}", strMessageBoxText), 
                        "Error", 
                        MessageBoxButton.OK, 
                        MessageBoxImage.Hand);
                }
            });
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Acceptable as we will retry if any issue happens")]
        private void OpenWorkItemCommand_Execute()
        {
            // Cleared first, so a failed or mismatched lock leaves no work item for the caller.
            _retWI = null;

            // the selected work item will be null if no rows are selected
            if (WorkItemsViewModel.SelectedWorkItem != null)
            {
                try
                {
                    // The engine may lock a different item than the one selected, so the result is
                    // checked below.
                    DtoWorkItemData lockedWI = Settings.ProcessLayer.LockWorkItem(WorkItemsViewModel.SelectedWorkItem);

                    // Check if the locked work item is the one double-clicked by the user
                    // We may not lock the same record because the table may have been changed between
                    // display and locking.
                    if (isLockedWorkItemOk(WorkItemsViewModel.SelectedWorkItem, lockedWI))
                    {
                        //  OK for us to open
                        _retWI = lockedWI;

                        // Without a handler the dialog stays open, though LockedWorkItem is
                        // already set.
                        if (RequestClose != null)
                        {
                            // note if any event handlers are added to the RequestClose event then this will close this dialog
                            RequestClose(this, EventArgs.Empty);
                        }
                    }
                    else
                    {
                        // unlock the locked work item and refresh the display
                        lockedWI.Status = DtoWorkItemStatus.Ready;
                        // If this commit throws, the catch below shows the general lock failure
                        // instead.
                        Settings.ProcessLayer.CommitWorkItem(lockedWI);

                        // the selected work item will be null if no rows are selected
                        WorkItemsViewModel.SelectedWorkItem = null;

                        showMessageBox(
                           "Work item has been changed between display and locking. Please select another one after refreshing.",
                           "Failed to lock work item.",
                           MessageBoxButton.OK, MessageBoxImage.Exclamation);

                        // Refresh the display
                        SearchCommand.Execute(null);
                    }
                }
                catch (Exception)
                {
                    // the selected work item will be null if no rows are selected
                    WorkItemsViewModel.SelectedWorkItem = null;

                    showMessageBox(
                        "The selected work item can't be locked. Please select another one after refreshing",
                        "Failed to lock work item.",
                        MessageBoxButton.OK, MessageBoxImage.Hand);

                    // Refresh the display
                    SearchCommand.Execute(null);
                }
            }
        }

        /// <summary>
        /// Row selection alone decides whether the open button is enabled.
        /// </summary>
        private bool OpenWorkItemCommand_CanExecute()
        {
            return WorkItemsViewModel.SelectedWorkItem != null;
        }

        /// <summary>
        /// Check id the locked workitem is the one the user selected
        /// </summary>
        /// <param name="wiSelected">Work Item selected by the user</param>
        /// <param name="wiLocked">WOrk Item locked by the engine</param>
        /// <returns>True if the two work items are the same</returns>
        private static bool isLockedWorkItemOk( DtoWorkItemData wiSelected, DtoWorkItemData wiLocked)
        {
            // Identity is the ActivityInstanceID alone; other fields may differ.
            if (wiSelected.ActivityInstanceID == wiLocked.ActivityInstanceID)
            {
                return true;
            }
            else
            {
                System.Diagnostics.Debug.WriteLine("The WorkItems are are not compatible: ");
                System.Diagnostics.Debug.WriteLine("Selected" + wiSelected);
                System.Diagnostics.Debug.WriteLine("Locked" + wiLocked);
                return false;
            }
        }

        /// <summary>
        /// MessageBox.Show blocks until the box is closed, so the result is read only after Invoke
        /// returns.
        /// </summary>
        internal static MessageBoxResult showMessageBox(string text, string caption, MessageBoxButton button, MessageBoxImage image)
        {
            MessageBoxResult mboxResult = MessageBoxResult.None;
            var dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            dispatcher.Invoke(new Action(() =>
            {
                mboxResult = MessageBox.Show(text, caption, button, image);
            }));
            return mboxResult;
        }

        /// <summary>
        /// A change re-announces both commands so bound controls ask again whether they can run.
        /// </summary>
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                if (_isLoading != value)
                {
                    _isLoading = value;
                    OnPropertyChanged(() => IsLoading);
                    RefreshCommands();
                }
            }
        }

        /// <summary>
        /// A binding that gets back the same command object doesn't re-query it. So the getters
        /// first yield fresh commands, and the originals are put back once the dispatcher is idle.
        /// </summary>
        public void RefreshCommands()
        {
            //Notify UI
            DelegateCommand SC = _SearchCommand;
            // With the field null, the getter called by the notification below builds a new
            // command.
            _SearchCommand = null;
            DelegateCommand OC = _openWorkItemCommand;
            _openWorkItemCommand = null;

            var dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            dispatcher.Invoke(new Action(() =>
            {
                OnPropertyChanged(() => SearchCommand);
                OnPropertyChanged(() => OpenWorkItemCommand);
            }));

            //Restore back the commands. A simple delay to make sure UI handles different command references.
            dispatcher.BeginInvoke(new Action(() =>
            {
                // ContextIdle runs this after the bindings have taken the fresh commands, so
                // restoring the originals is again a change they pick up.
                _SearchCommand = SC;
                _openWorkItemCommand = OC;
                OnPropertyChanged(() => SearchCommand);
                OnPropertyChanged(() => OpenWorkItemCommand);
            }), System.Windows.Threading.DispatcherPriority.ContextIdle);
        }
    }
}
