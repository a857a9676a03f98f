/*
 * Holds activity instance data copied from a DtoActivityInstanceInfo for data contract
 * serialization with an empty namespace.
 */
namespace Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Model.ActivitySettings
{
    using System.Runtime.Serialization;

    using Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Enums;
    using Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Extensions;

    using MIVONEX.Common.DTO;

    [DataContract(Namespace = "")]
    public class ActivityInfo
    {
        /// <summary>
        /// dtoActivity is read without a null check, so it must not be null.
        /// </summary>
        public ActivityInfo(DtoActivityInstanceInfo dtoActivity)
        {
            this.ActivityInstanceID = dtoActivity.ActivityInstanceID;
            // ExecutionType is mapped onto the local ActivityExecutionType by name through
            // ConvertByName rather than copied.
            this.ActivityExecutionType = dtoActivity.ExecutionType.ConvertByName<ActivityExecutionType>(false);
            this.ActivityInstanceName = dtoActivity.ActivityInstanceName;
            this.ActivityTypeName = dtoActivity.ActivityTypeName;
        }

        [DataMember]
        public int ActivityInstanceID { get; set; }

        [DataMember]
        public ActivityExecutionType ActivityExecutionType { get; set; }

        [DataMember]
        public string ActivityInstanceName { get; set; }

        [DataMember]
        public string ActivityTypeName { get; set; }
    }
}
