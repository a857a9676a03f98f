using System.Xml.Serialization;

namespace MIVONEX.Common.DTO
{
    [XmlRoot("EventSettings")]
    public class DtoEventNotificationSettings
    {
        /// <summary>
        /// Constructor initializes the properties with false and not with null because the JSON passed from the activity does not contain values for all properties
        /// </summary>
        public DtoEventNotificationSettings()
        {
            SignalWhenReady = false;
            SignalWhenDone = false;
        }

        [XmlAttribute]
        public bool SignalWhenReady { get; set; }

        [XmlAttribute]
        public bool SignalWhenDone { get; set; }

        [XmlAttribute]
        public string ReadyMessage { get; set; }

        [XmlAttribute]
        public string DoneMessage { get; set; }

        /// <summary>
        /// Not set in the constructor; both persist flags start false as bool defaults.
        /// </summary>
        [XmlAttribute]
        public bool PersistReadyMessage { get; set; }

        [XmlAttribute]
        public bool PersistDoneMessage { get; set; }
    }
}
