namespace MIVONEX.Common.DTO.Licensing
{
    using System;

    /// <summary>
    /// Contains data needed for audit logs.
    /// Content type "audit"
    /// </summary>
    public class DtoAuditToken : DtoLicenseToken
    {
        /// <summary>
        /// Gets or sets the Guid of the license that is being audited.
        /// Multiple tokens should all have the same guid indicating
        /// they're within the same license audit.
        /// </summary>
        public Guid IdOfLicense { get; set; }
    }
}
