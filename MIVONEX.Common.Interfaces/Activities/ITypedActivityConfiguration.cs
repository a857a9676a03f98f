/*
 * Exposes an activity's configuration as a typed, covariant object of class TActivityConfig.
 */
namespace MIVONEX.Common.Interfaces.Activities
{
    public interface ITypedActivityConfiguration<out TActivityConfig> : ISTGActivity where TActivityConfig : class, new()
    {

        TActivityConfig ActivityConfiguration { get; }

    }
}
