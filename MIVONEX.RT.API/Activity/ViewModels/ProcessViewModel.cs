/*
 * Presents a process DTO for display, deriving a version string and a display name, and holds a
 * collection of activity instance view models for that process.
 */
using System;
using System.Diagnostics;
using System.Collections.ObjectModel;
using MIVONEX.Common.DTO;

namespace MIVONEX.RT.API.Activity.ViewModels
{
    #region "ProcessViewModel"

    internal class ProcessViewModel : ViewModelBase
    {
        #region "Private Fields"
        
        private DtoProcessInfo _processInfo;
        /// <summary>
        /// Created empty here and never replaced, so bindings to AvailableActivities stay attached
        /// while callers add or remove items.
        /// </summary>
        private ObservableCollection<ActivityInstanceViewModel> _availableActivities = new ObservableCollection<ActivityInstanceViewModel>();

        #endregion

        #region "Constructor"

        public ProcessViewModel(DtoProcessInfo processInfo)
        {
            _processInfo = processInfo;
        }

        #endregion
       
        #region "Bindable Properties"
        
        public int ProcessID
        {
            get { return _processInfo.ProcessID; }
        }

        public string ProcessName
        {
            get { return _processInfo.ProcessName; }
        }

        public string ProcessVersion
        {
            // Example: major 2 and minor 5 give "2.5".
            get { return String.Format("{0}.{1}", _processInfo.ProcessVersionMajor, _processInfo.ProcessVersionMinor); }
        }

        public string DisplayName
        {
            get 
            {
                // IDs of zero or less, such as the -1 used by FilterHelper's all-processes entry,
                // show the name alone; otherwise the result reads like "Name (2.5)".
                if (this.ProcessID <= 0)
                {
                    return String.Format("{0}", this.ProcessName);
                }
                else
                {
                    return String.Format("{0} ({1})", this.ProcessName, this.ProcessVersion);
                }
            }
        }

        public ObservableCollection<ActivityInstanceViewModel> AvailableActivities
        {
            get { return _availableActivities; }
        }

        #endregion
    }

    #endregion
}
