/*
 * Pairs a process with sets of upgraded variable values, one set per activity instance identified
 * by a Guid and keyed by variable name.
 */
using System.Collections.Generic;

namespace MIVONEX.Common.DTO
{
    public class DtoUpgradedProcessVariables
    {
        public DtoProcess Process { get; set; }
        /// <summary>
        /// Not initialized here, so it is null until assigned.
        /// </summary>
        public IList<DTOUpgradedVariables> UpgradedVariablers { get; set; }
    }

    public class DTOUpgradedVariables
    {
        public DTOUpgradedVariables()
        {
            // Created here because the setter is internal: code outside this assembly can only
            // change the dictionary's contents, never replace it.
            VariableValues = new SerializableDictionary<string, DtoRuntimeActivityVariable>();
        }

        /// <summary>
        /// DTO Activity instnace ID of the particular DtoActivityInstanceConfiguration in the DtoProcess
        /// </summary>
        public System.Guid DTActivityInstanceID { get; set; }

        public SerializableDictionary<string, DtoRuntimeActivityVariable> VariableValues { get; internal set; }
    }
}
