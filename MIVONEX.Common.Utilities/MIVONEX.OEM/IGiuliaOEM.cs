namespace MIVONEX.OEM
{
    /// <summary>
    /// OEM specific naming of the product, its Windows services and its REST services.
    /// </summary>
    public interface IGiuliaOEM
    {
        /// <summary>
        /// DevOEM builds the other three names from this one.
        /// </summary>
        string GetOEMName();
        string GetServiceName(ServiceHostType hostType);
        string GetServiceDisplayName(ServiceHostType hostType);
        string GetRESTServiceDescription(ServiceType serviceType);
    }
}
