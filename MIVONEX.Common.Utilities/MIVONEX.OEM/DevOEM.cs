namespace MIVONEX.OEM
{
    /// <summary>
    /// The OEM used when no OEM plug-in is configured: the product's own names.
    /// </summary>
    public class DevOEM : IGiuliaOEM
    {
        public string GetOEMName()
        {
            return "MIVONEX";
        }

        public string GetServiceName(ServiceHostType hostType)
        {
            // The enum name is appended without a space, e.g. ServiceHost gives
            // "MIVONEXServiceHost"; the display name below keeps a space.
            return GetOEMName() + hostType;
        }

        public string GetServiceDisplayName(ServiceHostType hostType)
        {
            return GetOEMName() + " " + hostType;
        }

        public string GetRESTServiceDescription(ServiceType serviceType)
        {
            // A flag combination prints as a comma list, e.g. "MIVONEX Design, Document REST
            // service".
            return string.Format("{0} {1} REST service", GetOEMName(), serviceType);
        }
    }
}
