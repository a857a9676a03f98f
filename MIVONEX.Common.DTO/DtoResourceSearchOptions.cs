using MIVONEX.Common.DTO.Enumerations;

namespace MIVONEX.Common.DTO
{
    // This class is used by the ASP.NET MVC's Model Binder to create an instance of it out of the query string parameters, e.g. /api/resources?username=foo&password=bar
    public class DtoResourceSearchOptions
    {
        /// <summary>
        /// Model binding matches these names to query-string keys, so renaming one changes the
        /// accepted parameter.
        /// </summary>
        public string Username { get; set; }
        public string Password { get; set; }
        public string NameContains { get; set; }
        public DtoClaimTypeFilter TypeFilter { get; set; }
    }
}
