using System.Runtime.Serialization;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Interfaces.Activities
{
    /// <summary>
    /// Read-only description of an activity type. Implementers only expose values, and callers
    /// cannot change them through this interface.
    /// </summary>
    public interface IActivityDefinition
    {
        [DataMember()]
        int ActivityTypeIdentifier { get; }

        [DataMember()]
        string ActivityImplementationName { get; }

        [DataMember()]
        DtoActivityExecutionType ExecutionType { get; }

        //This is set to true when the activity should executed in a seperate AppDomain.
        //If the activity does not use anything from the MIVONEXRoot Object AssemblyLoader, 
        //then this should be set to false 
        bool MustDispose { get; }
    }
}
