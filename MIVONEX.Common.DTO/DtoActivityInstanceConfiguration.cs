/*
 * Bundles what an activity instance needs at run time: its instance info, raw configuration bytes,
 * configuration variables, assigned runtime variables and process settings as XML. As a
 * CrossDomainDto it is a MarshalByRefObject.
 */
using System.Diagnostics.CodeAnalysis;

namespace MIVONEX.Common.DTO
{
    public class DtoActivityInstanceConfiguration : CrossDomainDto
    {
        public DtoActivityInstanceConfiguration()
        {
            // AssignedVariables starts empty rather than null, and because its setter is internal,
            // code outside this assembly adds entries instead of replacing the dictionary.
            AssignedVariables = new SerializableDictionary<string, DtoRuntimeActivityVariable>();
        }

        public DtoActivityInstanceInfo ActivityInstance { get; set; }

        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        public byte[] Configuration { get; set; }

        public DtoActivityConfigurationVariable ActivityConfigurationVariable { get; set; }

        public int VariableValuesVersion { get; set; }

        #region Variables

        /// <summary>
        /// VariableValues has no default, so it is null unless a caller sets it.
        /// </summary>
        [System.Obsolete("This dictionary is obsolete. Please use the AssigneVariables instead")]
        public SerializableDictionary<string, string> VariableValues { get; set; }

        /// <summary>
        /// This includes all instance variables and initial variables for the process which are not shadowed by instance variables
        /// </summary>        
        public SerializableDictionary<string, DtoRuntimeActivityVariable> AssignedVariables { get; internal set; }

        #endregion

        public string ProcessSettingsAsXML { get; set; }
    }
}
