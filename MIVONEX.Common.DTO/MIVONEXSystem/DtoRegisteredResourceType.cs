/*
 * Kinds of registered resources: platform services, activity runtimes and Windows authentication,
 * numbered implicitly from AuthenticationService = 0, so reordering members changes their numbers.
 */
namespace MIVONEX.Common.DTO.MIVONEXSystem
{
    public enum DtoRegisteredResourceType
    {
        AuthenticationService,
        DocumentService,
        ProcessService,
        ConfigurationService,
        DesignerService,
        SystemMonitorService,
        Activity,
        ServiceHost,
        ActivityLauncher,
        ActivityHost,
        WindowsAuthentication,
    }
}
