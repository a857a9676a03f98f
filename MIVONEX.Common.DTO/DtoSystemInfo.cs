/*
 * Holds counts of clients, projects, processes and activities.
 */
namespace MIVONEX.Common.DTO
{
    public class DtoSystemInfo
    {
        public int ClientCount { get; set; }

        public int ProjectCount { get; set; }

        public int ProcessCount { get; set; }

        public int ActivityCount { get; set; }
    }
}
