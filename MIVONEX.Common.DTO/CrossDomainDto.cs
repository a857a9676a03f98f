namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Subclasses cross AppDomain boundaries by reference, not by copy, and have no lease timeout.
    /// </summary>
    public class CrossDomainDto : System.MarshalByRefObject
    {
        public override object InitializeLifetimeService()
        {
            // To prevent lease if returned object is accessed
            return null;
        }
    }
}
