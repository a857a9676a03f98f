/*
 * Gives implementers one read-only IPlatformLogger; ISTGApiController inherits it.
 */
namespace MIVONEX.Common.Interfaces.MIVONEXSystem
{
    public interface ISTGLoggerBase
    {
        IPlatformLogger Logger { get; }
    }
}
