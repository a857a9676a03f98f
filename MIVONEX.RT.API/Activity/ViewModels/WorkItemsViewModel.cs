/*
 * Holds one page of work items from the process layer and the state needed to page through them.
 * LoadData stores the query, fills in the current page number and page size when the same query
 * object is loaded again, runs the fetch on a worker thread, then copies the page count and page
 * number from the result and publishes it through Results. Setting CurrentPageIndex reloads with
 * the stored query, and the four page commands only move that index. IsLoading changes call back
 * into the owning view model, and RefreshCommands swaps and restores the command objects so bound
 * controls re-check whether each can run.
 */
using MIVONEX.Common.Interfaces;
using System;
using System.Diagnostics;
using System.Windows.Input;
using System.Windows;
using MIVONEX.Common.DTO;
using Microsoft.CSharp.RuntimeBinder;
using MIVONEX.RT.API.Properties;
using System.Windows.Threading;

namespace MIVONEX.RT.API.Activity.ViewModels
{
    internal class WorkItemsViewModel : ViewModelBase
    {
        #region "Private Fields"

        private DtoWorkItemData _selectedWorkItem = null;
        private bool _isLoading = false;
        private DtoWorkItemSelectQuery _selectQuery = null;
        private DelegateCommand _gotoFirstPageCommand;
        private DelegateCommand _gotoPreviousPageCommand;
        private DelegateCommand _gotoNextPageCommand;
        private DelegateCommand _gotoLastPageCommand;
        /// <summary>
        /// Starts as an empty result; LoadData sets it to null at the start of every load, so it is
        /// null while a fetch is running.
        /// </summary>
        private DtoPagingData<DtoWorkItemData> _results = new DtoPagingData<DtoWorkItemData>();
        private WorkItemSelectionDialogSettings _settings;
        private AvailableWorkItemsViewModel _owner;
        /// <summary>
        /// _pageSize starts from the settings' WorkItemsPerPage; _currentPageIndex and _totalPages
        /// start at 1, which leaves every page command disabled until a load reports more pages.
        /// </summary>
        private int _pageSize;
        private int _currentPageIndex = 1;
        private int _totalPages = 1;
        private string _progressText;

        #endregion
                
        #region "Constructors"

        public WorkItemsViewModel(WorkItemSelectionDialogSettings settings, AvailableWorkItemsViewModel owner)
        {
            this._settings = settings;
            this._pageSize = settings.WorkItemsPerPage;
            this._owner    = owner;
        }

        #endregion

        #region "Properties"

        public DtoWorkItemData SelectedWorkItem
        {
            get
            {
                return this._selectedWorkItem;
            }
            set
            {
                if (this._selectedWorkItem != value)
                {
                    this._selectedWorkItem = value;
                    this.OnPropertyChanged(() => this.SelectedWorkItem);
                }
            }
        }

        public int CurrentPageIndex
        {
            get
            {
                return this._currentPageIndex;
            }

            // A different page index starts a reload with the stored query before the
            // notifications are raised; since LoadData is async void, the call returns at its
            // first await and the notifications go out while the fetch is still running.
            set
            {
                if (this._currentPageIndex != value)
                {
                    this._currentPageIndex = value;
                    this.LoadData(this._selectQuery);
                    this.OnPropertyChanged(() => this.CurrentPageIndex);
                    this.OnPropertyChanged(() => this.PagerText);
                }
            }
        }

        public int TotalPages
        {
            get
            {
                return this._totalPages;
            }
            set
            {
                if (this._totalPages != value)
                {
                    this._totalPages = value;
                    this.OnPropertyChanged(() => this.TotalPages);
                    this.OnPropertyChanged(() => this.PagerText);
                }
            }
        }

        public String ProgressText
        {
            get
            {
                return this._progressText;
            }
            set
            {
                if (this._progressText != value)
                {
                    this._progressText = value;
                    this.OnPropertyChanged(() => this.ProgressText);
                }
            }
        }

        public int PageSize
        {
            get
            {
                return this._pageSize;
            }
            // A new page size does not reload; it is applied the next time the stored query is
            // loaded again, such as on the next page change.
            set
            {
                if (this._pageSize != value)
                {
                    this._pageSize = value;
                    this.OnPropertyChanged(() => this.PageSize);
                    this.OnPropertyChanged(() => this.PagerText);
                }
            }
        }

        public String PagerText
        {
            // The localized format receives the current page as argument 0 and the total as
            // argument 1, so the page setters and LoadData raise PagerText when either changes.
            get { return String.Format(Properties.Resources.WorkItemsViewModel_PagerText, this.CurrentPageIndex, this.TotalPages); }
        }

        public ViewModelBase Owner
        {
            get { return _owner; }
        }

        public DtoPagingData<DtoWorkItemData> Results
        {
            get
            {
                return this._results;
            }
            set
            {
                if(this._results != value)
                {
                    this._results = value;
                    OnPropertyChanged(() => this.Results);
                }
            }
        }

        public bool IsLoading
        {
            get
            {
                return this._isLoading;
            }
            // Every change calls the owner's RefreshCommands, so the owner passed to the
            // constructor must not be null once loading starts.
            set
            {
                if (this._isLoading != value)
                {
                    this._isLoading = value;
                    OnPropertyChanged(() => this.IsLoading);
                    this._owner.RefreshCommands();
                }
            }
        }

        #endregion
        
        #region "IDataLoader"

            /// <summary>
            /// Declared async void, so callers cannot await it or observe its completion; the code
            /// after the await runs on the caller's synchronization context, which on the UI thread
            /// means the UI thread.
            /// </summary>
            public async void LoadData(DtoWorkItemSelectQuery selectQuery)
            {
                // Results is cleared first, so the previous page disappears even if the query is
                // null or the fetch fails.
                this.Results = null;

                if (selectQuery == null)
                {
                    this.IsLoading = false;
                    return;
                }

                // The assignment filter from the settings overwrites whatever the caller set on
                // the query, on every load.
                selectQuery.ExternalUserRoleFiltering = translateOptionToAPIEnum(_settings.ExternalUserRoleFiltering);
                
                DtoPagingData<DtoWorkItemData> tmpRetVal = null;

                this.IsLoading = true;
                this.ProgressText = Properties.Resources.WorkItemsViewModel_ProgressText_Loading;

                // Reference equality tells paging from a new search: a different query object
                // keeps its own PageNumber and PageSize, while the stored one is updated from the
                // current page index and page size, so going from page 3 to page 2 reloads it with
                // PageNumber 2.
                if (this._selectQuery == selectQuery)
                {
                    selectQuery.PageNumber = this.CurrentPageIndex;
                    selectQuery.PageSize = this.PageSize;
                }
                
                this._selectQuery = selectQuery;

                try
                {
                    // The process-layer call runs on a thread-pool thread and hands its result
                    // back through the captured local.
                    await System.Threading.Tasks.Task.Run(() => { tmpRetVal = _settings.ProcessLayer.GetWorkItemsFilteredOrderedPaged(selectQuery); });

                    this.TotalPages = tmpRetVal.PageCount;
                    // The field is written directly because the property setter would start
                    // another load; notifications for both values are raised by hand below.
                    this._currentPageIndex = tmpRetVal.PageNumber;
                    
                    this.OnPropertyChanged(() => this.PagerText);
                    this.OnPropertyChanged(() => this.CurrentPageIndex);

                    // Refreshing here lets the page commands re-evaluate against the new page
                    // count and index.
                    this.RefreshCommands();
                    this.Results = tmpRetVal;

                    // With an empty page, IsLoading is set false before the message box call
                    // rather than only after it returns in finally.
                    if (this.Results.PageData.Count == 0)
                    {
                        this.IsLoading = false;

                        AvailableWorkItemsViewModel.showMessageBox(Resources.WorkItemsViewModel_LoadData_NoWorkItemsFound,
                                                                   Resources.MessageBox_Caption_Warning,
                                                                   System.Windows.MessageBoxButton.OK,
                                                                   System.Windows.MessageBoxImage.Asterisk);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure in the fetch or in handling its result is shown as the exception
                    // message; the method does not rethrow.
                    AvailableWorkItemsViewModel.showMessageBox(ex.Message,
                                                               Resources.MessageBox_Caption_Warning,
                                                               System.Windows.MessageBoxButton.OK,
                                                               System.Windows.MessageBoxImage.Error);
                }
                finally
                {
                    // Runs after success, after a handled failure and after the empty-page
                    // message, so a finished load ends with IsLoading false.
                    this.IsLoading = false;
                }
            }

            // Translate external assignment selection into API enum
            static private ExternalUserRolesOptions translateOptionToAPIEnum(WorkItemAssignmentFilterOptions externalUserRoleFiltering)
            {
                // Only the two assigned-to-me options are mapped; every other value becomes None.
                switch (externalUserRoleFiltering)
                {
                    case WorkItemAssignmentFilterOptions.AssignedToMe:
                        return ExternalUserRolesOptions.AssignedToMe;

                    case WorkItemAssignmentFilterOptions.AssignedToMeOrIsEmpty:
                        return ExternalUserRolesOptions.AssignedToMeOrIsEmpty;

                    default:
                        return ExternalUserRolesOptions.None;
                }
            }

        #endregion

        #region "Pagination"

            /// <summary>
            /// Each command is created lazily on first read and cached in its field;
            /// RefreshCommands relies on this by nulling the fields so the next read builds a new
            /// instance.
            /// </summary>
            public ICommand GotoFirstPageCommand
            {
                get
                {
                    if (this._gotoFirstPageCommand == null)
                    {
                        _gotoFirstPageCommand = new DelegateCommand(GotoFirstPageCommand_Execute, GotoFirstPageCommand_CanExecute);
                    }

                    return _gotoFirstPageCommand;
                }
            }

            public ICommand GotoPreviousPageCommand
            {
                get
                {
                    if (this._gotoPreviousPageCommand == null)
                    {
                        _gotoPreviousPageCommand = new DelegateCommand(GotoPreviousPageCommand_Execute, GotoPreviousPageCommand_CanExecute);
                    }

                    return _gotoPreviousPageCommand;
                }
            }

            public ICommand GotoNextPageCommand
            {
                get
                {
                    if (this._gotoNextPageCommand == null)
                    {
                        _gotoNextPageCommand = new DelegateCommand(GotoNextPageCommand_Execute, GotoNextPageCommand_CanExecute);
                    }

                    return _gotoNextPageCommand;
                }
            }

            public ICommand GotoLastPageCommand
            {
                get
                {
                    if (this._gotoLastPageCommand == null)
                    {
                        _gotoLastPageCommand = new DelegateCommand(GotoLastPageCommand_Execute, GotoLastPageCommand_CanExecute);
                    }

                    return _gotoLastPageCommand;
                }
            }


            private void GotoFirstPageCommand_Execute()
            {
                this.CurrentPageIndex = 1;
            }

            private bool GotoFirstPageCommand_CanExecute()
            {
                // Example: on page 2 of 5, First and Previous are enabled; on page 1 they are not.
                return this._currentPageIndex > 1;
            }

            private void GotoPreviousPageCommand_Execute()
            {
                // Goes through the property setter, so each step reloads the stored query.
                this.CurrentPageIndex--;
            }

            private bool GotoPreviousPageCommand_CanExecute()
            {
                return this.GotoFirstPageCommand_CanExecute();
            }

            private void GotoNextPageCommand_Execute()
            {
                this.CurrentPageIndex++;
            }

            /// <summary>
            /// Example: page 4 of 5 enables Next and Last; page 5 of 5 disables both.
            /// </summary>
            private bool GotoNextPageCommand_CanExecute()
            {
                if (this._currentPageIndex < this._totalPages)
                {
                    return true;
                }

                return false;
            }

            private void GotoLastPageCommand_Execute()
            {
                this.CurrentPageIndex = this.TotalPages;
            }

            private bool GotoLastPageCommand_CanExecute()
            {
                return this.GotoNextPageCommand_CanExecute();
            }

            public void RefreshCommands()
            {
                // The current commands are stashed and the fields nulled, so getters read during
                // the synchronous notification below create fresh command objects.
                DelegateCommand fC = _gotoFirstPageCommand;
                _gotoFirstPageCommand = null;
                DelegateCommand pC = _gotoPreviousPageCommand;
                _gotoPreviousPageCommand = null;
                DelegateCommand nC = _gotoNextPageCommand;
                _gotoNextPageCommand = null;
                DelegateCommand lC = _gotoLastPageCommand;
                _gotoLastPageCommand = null;
                
                // Invoke on the calling thread's dispatcher runs the notifications at once; a
                // bound control whose Command changes re-queries CanExecute on the new object.
                Dispatcher.CurrentDispatcher.Invoke(() =>
                                                    {
                                                        OnPropertyChanged(() => GotoFirstPageCommand);
                                                        OnPropertyChanged(() => GotoPreviousPageCommand);
                                                        OnPropertyChanged(() => GotoNextPageCommand);
                                                        OnPropertyChanged(() => GotoLastPageCommand);
                                                    });

                // At ContextIdle priority, after pending work has run, the original instances go
                // back into the fields and are announced again; if a field was never created,
                // restoring null lets the next read create it lazily.
                Dispatcher.CurrentDispatcher.BeginInvoke(
                                                    new Action(()=>
                                                    {
                                                        _gotoFirstPageCommand = fC;
                                                        _gotoPreviousPageCommand = pC;
                                                        _gotoNextPageCommand = nC;
                                                        _gotoLastPageCommand = lC;
                                                        OnPropertyChanged(() => GotoFirstPageCommand);
                                                        OnPropertyChanged(() => GotoPreviousPageCommand);
                                                        OnPropertyChanged(() => GotoNextPageCommand);
                                                        OnPropertyChanged(() => GotoLastPageCommand);
                                                    }), DispatcherPriority.ContextIdle);
            }

        #endregion
             
    }
}
