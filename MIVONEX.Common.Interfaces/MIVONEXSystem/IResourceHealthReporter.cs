using System.Threading.Tasks;

namespace MIVONEX.Common.Interfaces.MIVONEXSystem
{
    /// <summary>
    /// Resolved as a transient, so each injected instance starts with its own counter state.
    /// </summary>
    public interface IResourceHealthReporter
    {

        /// <remarks>Injected as a transient and for each instance of said type a new cpu usage counter will not be valid at first call</remarks>
        Task<bool> ReportHealthAsync();
    }
}
