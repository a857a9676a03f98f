using System.Collections.Concurrent;
using System.Collections.Generic;
using MIVONEX.RT.API.Activity;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.Document;
using MIVONEX.Common.Utilities;
using MIVONEX.Common.Interfaces;
using MIVONEX.Common.Interfaces.Document;
using MIVONEX.Common.Utilities.Exceptions;
using MIVONEX.RT.API.Interfaces;

namespace MIVONEX.RT.API.Cache
{
    /// <summary>
    /// Contains setting for different processes
    /// </summary>


    internal class ConfigLayerCache : ICache
    {
        /// <summary>
        /// Activity lists stored with the process ID. The dictionary is thread-safe, but the lists
        /// it holds are not, so callers that change a list must coordinate among themselves.
        /// </summary>
        private ConcurrentDictionary<int, List<DtoActivityInstanceInfo>> _cachedProcessActivities = new ConcurrentDictionary<int, List<DtoActivityInstanceInfo>>();
        
        /// <summary>
        /// Cached activity instances stored with the activity ID
        /// </summary>
        private ConcurrentDictionary<int, DtoActivityInstanceInfo> _cachedActivities = new ConcurrentDictionary<int, DtoActivityInstanceInfo>();
        
        /// <summary>
        /// Cached process settings stored with the process ID
        /// </summary>
        private ConcurrentDictionary<int, DtoActivityProcessDefinition> _cachedProcessConfigurations = new ConcurrentDictionary<int, DtoActivityProcessDefinition>();


        internal ConfigLayerCache()
        {
            _cachedProcessActivities = new ConcurrentDictionary<int, List<DtoActivityInstanceInfo>>();
            _cachedActivities = new ConcurrentDictionary<int, DtoActivityInstanceInfo>();
            _cachedProcessConfigurations = new ConcurrentDictionary<int, DtoActivityProcessDefinition>();
        }

        /// <summary>
        /// The three dictionaries are emptied one after another, not atomically. A reader running
        /// in between may still find activities whose process settings are already gone.
        /// </summary>
        internal void clearCache()
        {
            _cachedProcessActivities.Clear();
            _cachedActivities.Clear();
            _cachedProcessConfigurations.Clear();
        }

        /// <summary>
        /// Cached activity instances stored with the activity ID
        /// </summary>
        internal ConcurrentDictionary<int, DtoActivityInstanceInfo> CachedActivities
        {
            // Returns the live dictionary, not a snapshot. Changes made by callers act on the
            // cache itself, and clearCache empties what they hold.
            get { return _cachedActivities; }
        }

        /// <summary>
        /// Cached process activities stored with the process ID
        /// </summary>
        internal ConcurrentDictionary<int, List<DtoActivityInstanceInfo>> CachedProcessActivities
        {
            get { return _cachedProcessActivities; }
        }

        /// <summary>
        /// Cached process settings stored with the process ID
        /// </summary>
        internal ConcurrentDictionary<int, DtoActivityProcessDefinition> CachedProcessSettings
        {
            get { return _cachedProcessConfigurations; }
        }

        public string Name {
            get {
                return "Configuration Layer Cache";
            }
        }
    }
}
