/*
 * Holds the settings for a daily timer: a base time, which defaults to the local creation time,
 * and an interval, which defaults to 1.
 */
using System;
using System.Xml.Serialization;

namespace MIVONEX.Common.DTO
{
    public class DtoDaily
    {
        public DtoDaily()
        {
            BaseDateTime = DateTime.Now;
            GeneralInterval = 1;
        }

        [XmlAttribute]
        public DateTime BaseDateTime { get; set; }

        [XmlAttribute]
        public int GeneralInterval { get; set; }
    }
}
