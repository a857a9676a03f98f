/*
 * Holds, for one activity instance identified by ActivityInstanceID, a map from property names to
 * variable values.
 */
namespace MIVONEX.Common.DTO
{
    public class DtoActivityConfigurationVariable : DtoBase<DtoActivityConfigurationVariable>
    {
        public int ID { get; set; }
        public int ActivityInstanceID { get; set; }
        public SerializableDictionary<string, DtoVariableValue> PropertyVariables { get; set; } 
    }
}
