/*
 * Holds the settings for a weekly timer: a base time, an interval and one XML attribute flag for
 * each weekday.
 */
using System;
using System.Xml.Serialization;

namespace MIVONEX.Common.DTO
{
    public class DtoWeekly
    {
        /// <summary>
        /// Defaults to the local creation time and an interval of 1, with all seven weekday flags
        /// false, so a new instance selects no day until a flag is set.
        /// </summary>
        public DtoWeekly()
        {
            BaseDateTime = DateTime.Now;
            GeneralInterval = 1;
            Monday = false;
            Tuesday = false;
            Wednesday = false;
            Thursday = false;
            Friday = false;
            Saturday = false;
            Sunday = false;
        }

        [XmlAttribute]
        public DateTime BaseDateTime { get; set; }

        [XmlAttribute]
        public int GeneralInterval { get; set; }

        [XmlAttribute]
        public bool Monday { get; set; }

        [XmlAttribute]
        public bool Tuesday { get; set; }

        [XmlAttribute]
        public bool Wednesday { get; set; }

        [XmlAttribute]
        public bool Thursday { get; set; }

        [XmlAttribute]
        public bool Friday { get; set; }

        [XmlAttribute]
        public bool Saturday { get; set; }

        [XmlAttribute]
        public bool Sunday { get; set; }
    }
}
