/*
 * Holds the settings for a repeating timer that counts intervals from a base time.
 */
using System;
using System.Xml.Serialization;

namespace MIVONEX.Common.DTO
{
    public class DtoContinuous
    {
        /// <summary>
        /// Defaults to the local time at creation, not starting with the host, and an interval of 1
        /// in minutes mode.
        /// </summary>
        public DtoContinuous()
        {
            BaseDateTime = DateTime.Now;
            StartWithHost = false;
            GeneralInterval = 1;
            ContinousMode = DtoContinousMode.Minutes;
        }

        [XmlAttribute]
        public DateTime BaseDateTime { get; set; }

        [XmlAttribute]
        public bool StartWithHost { get; set; }

        [XmlAttribute]
        public int GeneralInterval { get; set; }

        [XmlAttribute]
        public DtoContinousMode ContinousMode { get; set; }
    }
}
