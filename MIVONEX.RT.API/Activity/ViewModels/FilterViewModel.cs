/*
 * Builds the filter state behind a work item selection dialog and turns it into a work item query.
 * The constructor fills three lists from the shared settings: assignment options, then processes
 * with their activity instances, then document indexes. Processes are loaded either by name
 * pattern, by one activity instance ID, or by process and activity type. The process and activity
 * selection, the assignment choice and any index filters the user adds are later read by
 * GetSelectQuery. GetSelectQuery runs a document index search and builds a paged query for Ready
 * work items, or returns null when the index filters match nothing.
 */
using MIVONEX.Common.DTO;
using MIVONEX.Common.Utilities.Extensions;
using MIVONEX.RT.API.Activity.Helper;
using MIVONEX.RT.API.Interfaces;
using MIVONEX.RT.API.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace MIVONEX.RT.API.Activity.ViewModels
{
    internal class FilterViewModel : ViewModelBase
    {
        #region Members

        #region Commands

        /// <summary>
        /// Command properties create these lazily on first read and then return the same instance.
        /// </summary>
        private DelegateCommand _addIndexFilterCommand;

        private DelegateCommand<IndexFilterViewModel> _removeIndexFilterCommand;

        private DelegateCommand _clearIndexFiltersCommand;

        #endregion Commands

        #region Fields

        /// <summary>
        /// Replaced by a new instance in fillDocumentIndexes, so bindings learn of it only through
        /// that method's change notification.
        /// </summary>
        private ObservableCollection<DocumentIndexViewModel> _documentIndexesList = new ObservableCollection<DocumentIndexViewModel>();

        private ObservableCollection<IndexFilterViewModel> _indexFilters = new ObservableCollection<IndexFilterViewModel>();

        /// <summary>
        /// Holds the all-processes entry first, then one entry per loaded process, unless
        /// addActivityByID clears it to a single process.
        /// </summary>
        private ObservableCollection<ProcessViewModel> _availableProcesses = new ObservableCollection<ProcessViewModel>();

        private ObservableCollection<FilterAssignmentMapping> _availableAssignments = new ObservableCollection<FilterAssignmentMapping>();

        private DocumentIndexViewModel _selectedDocumentIndex;

        private IndexFilterViewModel _selectedIndexFilter;

        private ProcessViewModel _selectedProcess;

        private bool _isProcessFilteringEnabled;

        private ActivityInstanceViewModel _selectedActivityInstance;

        private bool _isActivityInstanceFilteringEnabled;

        /// <summary>
        /// The settings object is shared with the caller, so assignment changes made here are
        /// written straight into it.
        /// </summary>
        private WorkItemSelectionDialogSettings _settings;

        private readonly ISTGSearch _searchService;

        private bool _isLoading;

        #endregion Fields

        #endregion Members

        #region Constructors

        /// <summary>
        /// The order is needed: _settings must be set before the fill methods read it. fillFilters
        /// may throw InvalidOperationException when a name or activity instance ID lookup finds
        /// nothing.
        /// </summary>
        public FilterViewModel(WorkItemSelectionDialogSettings settings, ISTGSearch searchService)
        {
            _settings = settings;
            _searchService = searchService;

            fillAssignment();
            fillFilters();
            fillDocumentIndexes();
        }

        #endregion Constructors

        #region Properties

        public ObservableCollection<FilterAssignmentMapping> AvailableAssignmentOptions
        {
            get { return _availableAssignments; }
        }

        public ObservableCollection<ProcessViewModel> AvailableProcesses
        {
            get
            {
                return _availableProcesses;
            }
        }

        /// <summary>
        /// Reads and writes the assignment option stored on the shared settings; raises a change
        /// notification only when the value actually changes.
        /// </summary>
        public WorkItemAssignmentFilterOptions SelectedAssignment
        {
            get
            {
                return _settings.ExternalUserRoleFiltering;
            }
            set
            {
                if (_settings.ExternalUserRoleFiltering != value)
                {
                    _settings.ExternalUserRoleFiltering = value;

                    OnPropertyChanged(() => SelectedAssignment);
                }
            }
        }

        /// <summary>
        /// Changing the process always resets the activity selection to the new process's first
        /// activity, or to null when the process is cleared, so set the process before setting an
        /// activity.
        /// </summary>
        public ProcessViewModel SelectedProcess
        {
            get
            {
                return _selectedProcess;
            }
            set
            {
                if (_selectedProcess != value)
                {
                    _selectedProcess = value;

                    SelectedActivityInstance = _selectedProcess != null ? _selectedProcess.AvailableActivities.FirstOrDefault() : null;

                    OnPropertyChanged(() => SelectedProcess);
                }
            }
        }

        /// <summary>
        /// This and the next two properties expose the single assignment option as three
        /// radio-style flags. A setter acts only on true, so unchecking one does nothing. Each
        /// raises all three notifications so the other flags refresh.
        /// </summary>
        public bool NoAssignmentFilter
        {
            get
            {
                return _settings.ExternalUserRoleFiltering == WorkItemAssignmentFilterOptions.None;
            }
            set
            {
                if (value)
                {
                    _settings.ExternalUserRoleFiltering = WorkItemAssignmentFilterOptions.None;

                    OnPropertyChanged(() => NoAssignmentFilter);
                    OnPropertyChanged(() => ShowOwnWorkItems);
                    OnPropertyChanged(() => ShowOwnOrEmptyWorkItems);
                }
            }
        }

        public bool ShowOwnWorkItems
        {
            get
            {
                return _settings.ExternalUserRoleFiltering == WorkItemAssignmentFilterOptions.AssignedToMe;
            }
            set
            {
                if (value)
                {
                    _settings.ExternalUserRoleFiltering = WorkItemAssignmentFilterOptions.AssignedToMe;

                    OnPropertyChanged(() => NoAssignmentFilter);
                    OnPropertyChanged(() => ShowOwnWorkItems);
                    OnPropertyChanged(() => ShowOwnOrEmptyWorkItems);
                }
            }
        }

        public bool ShowOwnOrEmptyWorkItems
        {
            get
            {
                return _settings.ExternalUserRoleFiltering == WorkItemAssignmentFilterOptions.AssignedToMeOrIsEmpty;
            }
            set
            {
                if (value)
                {
                    _settings.ExternalUserRoleFiltering = WorkItemAssignmentFilterOptions.AssignedToMeOrIsEmpty;

                    OnPropertyChanged(() => NoAssignmentFilter);
                    OnPropertyChanged(() => ShowOwnWorkItems);
                    OnPropertyChanged(() => ShowOwnOrEmptyWorkItems);
                }
            }
        }

        public ActivityInstanceViewModel SelectedActivityInstance
        {
            get
            {
                return _selectedActivityInstance;
            }
            set
            {
                if (_selectedActivityInstance != value)
                {
                    _selectedActivityInstance = value;
                    OnPropertyChanged(() => SelectedActivityInstance);
                }
            }
        }

        public ObservableCollection<DocumentIndexViewModel> DocumentIndexesList
        {
            get { return _documentIndexesList; }
        }

        public DocumentIndexViewModel SelectedDocumentIndex
        {
            get
            {
                return _selectedDocumentIndex;
            }
            set
            {
                if (_selectedDocumentIndex != value)
                {
                    _selectedDocumentIndex = value;
                    OnPropertyChanged(() => SelectedDocumentIndex);
                }
            }
        }

        public ObservableCollection<IndexFilterViewModel> IndexFilters
        {
            get
            {
                return _indexFilters;
            }
        }

        public IndexFilterViewModel SelectedIndexFilter
        {
            get
            {
                return _selectedIndexFilter;
            }
            set
            {
                if (_selectedIndexFilter != value)
                {
                    _selectedIndexFilter = value;
                    OnPropertyChanged(() => SelectedIndexFilter);
                }
            }
        }

        public bool IsProcessFilteringEnabled
        {
            get
            {
                return _isProcessFilteringEnabled;
            }
            set
            {
                if (_isProcessFilteringEnabled != value)
                {
                    _isProcessFilteringEnabled = value;
                    OnPropertyChanged(() => IsProcessFilteringEnabled);
                }
            }
        }

        public bool IsActivityInstanceFilteringEnabled
        {
            get
            {
                return _isActivityInstanceFilteringEnabled;
            }
            set
            {
                if (_isActivityInstanceFilteringEnabled != value)
                {
                    _isActivityInstanceFilteringEnabled = value;
                    OnPropertyChanged(() => IsActivityInstanceFilteringEnabled);
                }
            }
        }

        /// <summary>
        /// Set to true by add, remove and clear of index filters; nothing in this class sets it
        /// back to false.
        /// </summary>
        public bool IsFilterChanged { get; set; }

        #endregion Properties

        #region Command Implementation

        public ICommand AddIndexFilterCommand
        {
            get
            {
                if (_addIndexFilterCommand == null)
                {
                    _addIndexFilterCommand =
                        new DelegateCommand(AddIndexFilter_Execute,
                                            AddIndexFilter_CanExecute);
                }

                return _addIndexFilterCommand;
            }
        }

        public ICommand RemoveIndexFilterCommand
        {
            get
            {
                if (_removeIndexFilterCommand == null)
                {
                    _removeIndexFilterCommand =
                        new DelegateCommand<IndexFilterViewModel>(RemoveIndexFilter_Execute,
                                                                  RemoveIndexFilter_CanExecute);
                }

                return _removeIndexFilterCommand;
            }
        }

        public ICommand ClearIndexFiltersCommand
        {
            get
            {
                if (_clearIndexFiltersCommand == null)
                {
                    _clearIndexFiltersCommand =
                        new DelegateCommand(ClearIndexFiltersCommand_Execute,
                                             ClearIndexFiltersCommand_CanExecute);
                }

                return _clearIndexFiltersCommand;
            }
        }

        #endregion Command Implementation

        #region Methods

        #region Command Methods

        /// <summary>
        /// Builds a new equality filter for the selected document index and seeds Value with a
        /// zero, empty or today value whose runtime type matches the index data type. For example,
        /// an integer index gets the int 0 and a date index gets today's date. The command's
        /// CanExecute requires a selected index.
        /// </summary>
        private void AddIndexFilter_Execute()
        {

            DtoIndexFilter filter = new DtoIndexFilter();

            filter.Field = _selectedDocumentIndex.IndexName;
            filter.Operator = SearchOperator.Equal;
            filter.Type = _selectedDocumentIndex.DataType;

            // A data type not listed here leaves Value at whatever DtoIndexFilter sets by default.
            switch (_selectedDocumentIndex.DataType)
            {
                case DtoMIVONEXDataType.MIVONEXBoolean:
                    filter.Value = false;
                    break;
                case DtoMIVONEXDataType.MIVONEXString:
                    filter.Value = String.Empty;
                    break;
                case DtoMIVONEXDataType.MIVONEXDateTime:
                    filter.Value = DateTime.Today;
                    break;
                case DtoMIVONEXDataType.MIVONEXDecimal:
                    filter.Value = 0M;
                    break;
                case DtoMIVONEXDataType.MIVONEXDouble:
                    filter.Value = 0.0;
                    break;
                case DtoMIVONEXDataType.MIVONEXInteger:
                    filter.Value = 0;
                    break;
                case DtoMIVONEXDataType.MIVONEXLong:
                    filter.Value = 0L;
                    break;
                case DtoMIVONEXDataType.MIVONEXShort:
                    filter.Value = (short)0;
                    break;
                case DtoMIVONEXDataType.MIVONEXUnknown:
                    filter.Value = String.Empty;
                    break;
            }

            _indexFilters.Add(new IndexFilterViewModel(filter, _selectedDocumentIndex.DataType));
            IsFilterChanged = true;

            OnPropertyChanged(() => IndexFilters);
        }

        private bool AddIndexFilter_CanExecute()
        {
            return _selectedDocumentIndex != null;
        }

        /// <summary>
        /// Null arguments are ignored. Removing a view model that is not in the list leaves the
        /// list unchanged, but IsFilterChanged is still set.
        /// </summary>
        private void RemoveIndexFilter_Execute(IndexFilterViewModel indexFilterVM)
        {
            if (indexFilterVM == null)
                return;

            _indexFilters.Remove(indexFilterVM);
            IsFilterChanged = true;

            OnPropertyChanged(() => IndexFilters);
        }

        /// <summary>
        /// The argument is not checked; the command is enabled whenever at least one index filter
        /// exists.
        /// </summary>
        private bool RemoveIndexFilter_CanExecute(IndexFilterViewModel indexFilterVM)
        {
            return _indexFilters != null && _indexFilters.Count > 0;
        }

        /// <summary>
        /// Clears through the property, which returns the same collection as _indexFilters.
        /// </summary>
        private void ClearIndexFiltersCommand_Execute()
        {
            IndexFilters.Clear();
            IsFilterChanged = true;
        }

        private bool ClearIndexFiltersCommand_CanExecute()
        {
            return _indexFilters != null && _indexFilters.Count > 0;
        }

        #endregion Command Methods

        /// <summary>
        /// Uses a configuration object that is disposed after the lookup. It loads every process
        /// whose name matches the pattern. For each one it keeps the first activity instance whose
        /// name equals activityName, ignoring case, and drops processes with no such instance. The
        /// results are grouped into a dictionary keyed by each instance's Process, so a key maps to
        /// the instance found for it.
        /// </summary>
        public Dictionary<DtoProcessInfo, IEnumerable<DtoActivityInstanceInfo>> FindActivityInstanceIds(string processName,
             string activityName)
        {
            using (MIVONEXConfiguration configuration = new MIVONEXConfiguration())
            {
                List<DtoActivityInstanceInfo> activityInstanceInfoList = configuration
                                .LoadAllProcesses()
                                .Where(x => MatchesProcessName(x, processName))
                                .Select(x => _settings.ConfigurationLayer.LoadActivityInstancesForProcess(x)
                                        .FirstOrDefault(activityInstance =>
                                            activityInstance.ActivityInstanceName.Equals(activityName, StringComparison.InvariantCultureIgnoreCase)))
                                .Where(activityInstance => activityInstance != null)
                                .ToList();
                // Finding nothing is an error rather than an empty result, so callers never
                // receive an empty dictionary.
                if (activityInstanceInfoList.Count == 0)
                    throw new InvalidOperationException(
                        String.Format(Resources.FilterViewModel_FindActivityInstanceIds_InvalidOperationException,
                                      processName,
                                      activityName));

                return activityInstanceInfoList.GroupBy(x => x.Process).ToDictionary(ks => ks.Key, kv => kv.Select(kv2 => kv2));
            }
        }

        /// <summary>
        /// The pattern is trimmed and both sides are lower-cased with the invariant culture; the
        /// stored name itself is not trimmed. For example, "%order%" matches "New Order Entry" by
        /// Contains, "order%" needs a name starting with "order", and "%entry" needs one ending
        /// with "entry". Without a % at either end, the whole name must be equal.
        /// </summary>
        private static bool MatchesProcessName(DtoProcessInfo x, string processName)
        {
            // %To00%  ==> Contains
            // Teo%    ==> Starts with
            // %var    ==> Ends with
            string processNameLowerCase = x.ProcessName.ToLowerInvariant();
            // Only a leading or trailing % is treated specially; a % in the middle is compared
            // literally.
            string processNameTrimmed = processName.Trim().ToLowerInvariant();

            if (processNameTrimmed.StartsWith("%") && processNameTrimmed.EndsWith("%"))
                return processNameLowerCase.Contains(processNameTrimmed.Substring(1, processNameTrimmed.Length - 2));
            if (processNameTrimmed.EndsWith("%"))
                return processNameLowerCase.StartsWith(processNameTrimmed.Substring(0, processNameTrimmed.Length - 1));
            if (processNameTrimmed.StartsWith("%"))
                return processNameLowerCase.EndsWith(processNameTrimmed.Substring(1, processNameTrimmed.Length - 1));

            return processNameLowerCase.Equals(processNameTrimmed);
        }

        /// <summary>
        /// Adds the three assignment choices in display order: all work items, my items, and my or
        /// unassigned items. It then notifies SelectedAssignment so a bound selector can match the
        /// value already in settings.
        /// </summary>
        private void fillAssignment()
        {
            _availableAssignments.Add(
                new FilterAssignmentMapping
                {
                    Value = WorkItemAssignmentFilterOptions.None,
                    DisplayName = Resources.FilterViewModel_FilterAssignmentMapping_ShowAllWorkItems
                });
            _availableAssignments.Add(
                new FilterAssignmentMapping
                {
                    Value = WorkItemAssignmentFilterOptions.AssignedToMe,
                    DisplayName = Resources.FilterViewModel_FilterAssignmentMapping_ShowMyItems
                });
            _availableAssignments.Add(
                 new FilterAssignmentMapping
                 {
                     Value = WorkItemAssignmentFilterOptions.AssignedToMeOrIsEmpty,
                     DisplayName = Resources.FilterViewModel_FilterAssignmentMapping_ShowMyAndUnassignedWorkItems
                 });

            OnPropertyChanged(() => SelectedAssignment);
        }

        /// <summary>
        /// The all-processes entry is added first, before the branch fills the other processes. The
        /// branch picks one loading mode: names take priority over an activity instance ID, and the
        /// ID over loading by process or type.
        /// </summary>
        private void fillFilters()
        {
            ProcessViewModel allProcessVM = FilterHelper.createAllProcessesViewModel();
            _availableProcesses.Add(allProcessVM);
            ActivityInstanceViewModel allInstancesVM = FilterHelper.createAllInstancesViewModel();

            if (IsProcessAndActivityByName())
                addAvailableActivitiesByName(allInstancesVM);
            else if (_settings.ActivityInstanceID > 0)
                addActivityByID();
            else
                addActivitiesByProcess(allInstancesVM);

            // add for all processes a all selection entry
            foreach (ActivityInstanceViewModel activityVM in _availableProcesses
                .SelectMany(x => x.AvailableActivities)
                .GroupBy(x => x.ActivityInstanceID)
                .Select(x => x.FirstOrDefault()))
                allProcessVM.AvailableActivities.Add(activityVM);

            // The all-processes entry collects every distinct activity instance of the loaded
            // processes. Grouping by ActivityInstanceID keeps the first of each, so the shared
            // all-instances entry appears once and stays first. GroupBy reads the whole source
            // before the first add, so adding to allProcessVM here does not disturb the
            // enumeration.
            adjustFilterData(allProcessVM);
        }

        /// <summary>
        /// Chooses the initial selections and which selectors stay editable. In name mode, the
        /// all-processes entry and its first activity are selected and both selectors stay enabled.
        /// Otherwise a ProcessID or ActivityInstanceID above zero pins that selection and locks the
        /// matching selectors.
        /// </summary>
        private void adjustFilterData(ProcessViewModel allProcessVM)
        {
            if (IsProcessAndActivityByName())
            {
                SelectedProcess = allProcessVM;
                // Set after SelectedProcess, because that setter has already reset the activity
                // selection.
                SelectedActivityInstance = SelectedProcess.AvailableActivities.FirstOrDefault();
                IsProcessFilteringEnabled = true;
                IsActivityInstanceFilteringEnabled = true;
            }
            else
            {
                if (_settings.ProcessID > 0)
                {
                    // If no loaded process has this ID, SelectedProcess becomes null and the
                    // activity selection below becomes null through the null-conditional access.
                    SelectedProcess = AvailableProcesses.FirstOrDefault(p => p.ProcessID == _settings.ProcessID);
                    IsProcessFilteringEnabled = false;
                }
                else
                {
                    SelectedProcess = AvailableProcesses.FirstOrDefault();
                    IsProcessFilteringEnabled = true;
                }

                if (_settings.ActivityInstanceID > 0)
                {
                    SelectedActivityInstance = SelectedProcess?.AvailableActivities.FirstOrDefault(a => a.ActivityInstanceID == _settings.ActivityInstanceID);
                    // A fixed activity instance also locks the process selector, since the
                    // instance already belongs to one process.
                    IsActivityInstanceFilteringEnabled = false;
                    IsProcessFilteringEnabled = false;
                }
                else
                {
                    SelectedActivityInstance = SelectedProcess?.AvailableActivities.FirstOrDefault();
                    IsActivityInstanceFilteringEnabled = true;
                }
            }
        }

        /// <summary>
        /// When ActivityTypeID is above zero, both the process list and each process's activity
        /// instances are limited to that type; with zero, everything is loaded. The same
        /// all-instances entry is placed first in every process, which is what GetSelectQuery's
        /// Skip(1) relies on.
        /// </summary>
        private void addActivitiesByProcess(ActivityInstanceViewModel allInstancesVM)
        {
            foreach (DtoProcessInfo procesInfo in _settings.ActivityTypeID > 0
                    ? _settings.ConfigurationLayer.LoadAllAvailableProcesses(_settings.ActivityTypeID)
                    : _settings.ConfigurationLayer.LoadAllProcesses())
            {
                ProcessViewModel processVM = new ProcessViewModel(procesInfo);
                _availableProcesses.Add(processVM);
                processVM.AvailableActivities.Add(allInstancesVM);

                // fill available activities
                foreach (DtoActivityInstanceInfo activityInfo in _settings.ConfigurationLayer.LoadActivityInstancesForProcess(procesInfo)
                    .Where(x => _settings.ActivityTypeID == 0 || x.ActivityTypeID == _settings.ActivityTypeID))
                {
                    processVM.AvailableActivities.Add(new ActivityInstanceViewModel(activityInfo, false));
                }
            }
        }

        /// <summary>
        /// Loads one activity instance and shows only its owning process. Clearing the list removes
        /// the all-processes entry added earlier. Unlike the other modes, the process gets no
        /// all-instances entry. Throws if the ID is not found.
        /// </summary>
        private void addActivityByID()
        {
            DtoActivityInstanceInfo activity = _settings.ConfigurationLayer
                    .LoadActivityInstanceInfo(_settings.ActivityInstanceID);

            if (activity == null)
            {
                throw new InvalidOperationException(
                    String.Format(Resources.FilterViewModel_AddActivityByID_InvalidOperationException,
                                  _settings.ActivityInstanceID));
            }

            ProcessViewModel processVM = new ProcessViewModel(activity.Process);
            processVM.AvailableActivities.Add(new ActivityInstanceViewModel(activity, false));

            _availableProcesses.Clear();
            _availableProcesses.Add(processVM);
            // adjustFilterData later sets the process again based on ProcessID, so this selection
            // can be replaced.
            SelectedProcess = processVM;
        }

        /// <summary>
        /// Builds one process entry per dictionary key, with the shared all-instances entry first
        /// and then the instances found by name. Those instances are created with true as the
        /// second argument, where the other loading paths pass false. FindActivityInstanceIds
        /// throws before this point if nothing matched.
        /// </summary>
        private void addAvailableActivitiesByName(ActivityInstanceViewModel allInstancesVM)
        {
            Dictionary<DtoProcessInfo, IEnumerable<DtoActivityInstanceInfo>> values =
                FindActivityInstanceIds(_settings.ProcessName,
                _settings.ActivityInstanceName);

            if (values == null)
                throw new InvalidOperationException(string.Format(Resources.FilterViewModel_AddAvailableActivitiesByName_InvalidOperationExceptiona,
                    _settings.ProcessName, _settings.ActivityInstanceName));

            foreach (DtoProcessInfo procesInfo in values.Keys)
            {
                ProcessViewModel processVM = new ProcessViewModel(procesInfo);
                _availableProcesses.Add(processVM);
                processVM.AvailableActivities.Add(allInstancesVM);

                foreach (DtoActivityInstanceInfo activityInfo in values[procesInfo])
                {
                    processVM.AvailableActivities.Add(new ActivityInstanceViewModel(activityInfo, true));
                }
            }
        }

        /// <summary>
        /// Name mode is on when both names are non-null; empty strings still count as set.
        /// </summary>
        private bool IsProcessAndActivityByName()
        {
            return _settings.ActivityInstanceName != null && _settings.ProcessName != null;
        }

        #region DocumentIndex

        /// <summary>
        /// The -1 and the empty list are passed as they stand. Every returned index becomes a
        /// choosable entry, and the first one is selected so the add command can run at once when
        /// any index exists.
        /// </summary>
        private void fillDocumentIndexes()
        {
            _documentIndexesList = new ObservableCollection<DocumentIndexViewModel>();

            foreach (var indexInfo in _searchService.GetIndexValuesForDocuments(-1, new List<Guid>()))
            {
                _documentIndexesList.Add(new DocumentIndexViewModel(indexInfo));
            }

            OnPropertyChanged(() => DocumentIndexesList);

            SelectedDocumentIndex = _documentIndexesList.FirstOrDefault();
        }

        #endregion

        /// <summary>
        /// Gets or sets if the dialog is in loading state, where not interactions are possible.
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
                }
            }
        }

        /// <summary>
        /// Builds a query for the first page of Ready work items, sorted by expiration date
        /// ascending, using the page size from settings. Returns null when index filters are set
        /// but the document search finds no work item. Callers must treat null as a query that
        /// would return nothing.
        /// </summary>
        public DtoWorkItemSelectQuery GetSelectQuery()
        {
            DtoWorkItemSelectQuery query = createEmptySelectQueryDTO();

            query.OrderBy = PropertyUtil<DtoWorkItemData>
                                .GetPropertyName(x => x.ExpirationDate);
            query.SortDirection = ListSortDirection.Ascending;

            // The Or operator means each work item ID condition added by addIndexFilters widens
            // the match. For example, three search hits allow any of those three work items.
            var filterData = createDefaultFilterData<DtoWorkItemData>();
            query.WorkItemStatuses.Add(DtoWorkItemStatus.Ready);
            query.FilterData.Add(filterData);

            if (!addIndexFilters(filterData))
                return null;

            // A specific selected process narrows the query to its ID; -1 marks the all-processes
            // entry.
            if (_selectedProcess != null && _selectedProcess.ProcessID != -1) // "All Processes"
            {
                query.ProcessesIds.Clear();
                query.ProcessesIds.Add(_selectedProcess.ProcessID);
            }

            // This overrides the step above: when an activity type is set, or no specific process
            // is chosen, every loaded process ID is listed, including the all-processes entry's
            // own ID. For example, ActivityTypeID 0 with process 7 selected gives just 7, while
            // ActivityTypeID 5 gives every entry's ID.
            if (_settings.ActivityTypeID > 0 ||
            _selectedProcess == null || _selectedProcess.ProcessID <= 0)
            {
                query.ProcessesIds.Clear();
                foreach (ProcessViewModel process in AvailableProcesses)
                    query.ProcessesIds.Add(process.ProcessID);
            }

            query.ActivityInstancesIds.Clear();

            // A specific activity instance narrows the query to that single ID. Otherwise, in type
            // or name mode, every instance of the selected process except the first all-instances
            // entry is listed. In any other case the list stays empty.
            if (_selectedActivityInstance != null && _selectedActivityInstance.ActivityInstanceID != -1) // "All Activities"
            {
                query.ActivityInstancesIds.Add(_selectedActivityInstance.ActivityInstanceID);
            }
            else if ((_settings.ActivityTypeID > 0 || IsProcessAndActivityByName()))
            {
                foreach (ActivityInstanceViewModel activity in _selectedProcess.AvailableActivities.Skip(1))
                    query.ActivityInstancesIds.Add(activity.ActivityInstanceID);
            }

            return query;
        }

        /// <summary>
        /// All index filters are searched together with And. Each hit then becomes a WorkItemID
        /// equality condition on filterData. Returns false only when filters exist and the search
        /// finds no hits. With no index filters it adds nothing and returns true.
        /// </summary>
        private bool addIndexFilters(DtoFilterData<DtoWorkItemData> filterData)
        {
            List<DtoIndexFilter> dtoIndexFilters = _indexFilters.Select(i => i.IndexFilter).ToList();

            if(dtoIndexFilters.Count > 0)
            {
                var indexList = _searchService.PerformSearch(dtoIndexFilters, Operator.And);
                if (indexList.Count == 0)
                    return false;

                foreach(DtoSearchResult indexValue in indexList)
                {
                    DtoFilter<DtoWorkItemData> indexFilter = new DtoFilter<DtoWorkItemData>()
                    {
                        Field = PropertyUtil<DtoWorkItemData>
                                      .GetPropertyName(x => x.WorkItemID),
                        Operator = SearchOperator.Equal,
                        Value = indexValue.WorkItemID
                    };

                    filterData.Filters.Add(indexFilter);
                }
            }

            return true;
        }

        /// <summary>
        /// Filters added to this container are joined with Or, which GetSelectQuery relies on for
        /// the work item ID conditions.
        /// </summary>
        private static DtoFilterData<T> createDefaultFilterData<T>()
        {
            return new DtoFilterData<T>
            {
                FilterOperator = Operator.Or
            };
        }

        /// <summary>
        /// Always starts at page 1 with the page size from settings; sorting, statuses and filters
        /// are added by GetSelectQuery.
        /// </summary>
        private DtoWorkItemSelectQuery createEmptySelectQueryDTO()
        {
            DtoWorkItemSelectQuery query = new DtoWorkItemSelectQuery();

            query.PageSize = _settings.WorkItemsPerPage;
            query.PageNumber = 1;

            return query;
        }

        #endregion Methods
    }
}
