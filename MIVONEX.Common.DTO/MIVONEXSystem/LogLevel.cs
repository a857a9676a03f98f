/*
 * Log levels ordered by value, so a higher number means more severe.
 */
namespace MIVONEX.Common.DTO.MIVONEXSystem
{
    public enum LogLevel
    {
        DEFAULT = 0,
        DEBUG = 30000,
        INFO = 40000,
        WARN = 60000,
        ERROR = 70000,
        FATAL = 110000,
    }
}
