using System;
using System.Xml.Serialization;

namespace MIVONEX.Common.DTO
{
    public class DtoMonthly
    {
        public DtoMonthly()
        {
            // Local construction time, replaced when the XML carries BaseDateTime.
            BaseDateTime = DateTime.Now;
            // The false assignments below only restate bool defaults, so a new monthly schedule
            // selects no weekday, month or day.
            Mode = DtoMonthlyMode.Day;

            //Day of week
            Monday = false;
            Tuesday = false;
            Wednesday = false;
            Thursday = false;
            Friday = false;
            Saturday = false;
            Sunday = false;

            //Month Selection
            January = false;
            February = false;
            March = false;
            April = false;
            May = false;
            June = false;
            July = false;
            August = false;
            September = false;
            October = false;
            November = false;
            December = false;

            //Day selection
            First = false;
            Second = false;
            Third = false;
            Fourth = false;
            Fifth = false;
            Sixth = false;
            Seventh = false;
            Eighth = false;
            Ninth = false;
            Tenth = false;
            Eleventh = false;
            Twelfth = false;
            Thirteenth = false;
            Fourteenth = false;
            Fifteenth = false;
            Sixteenth = false;
            Seventeenth = false;
            Eighteenth = false;
            Nineteenth = false;
            Twentieth = false;
            TwentyFirst = false;
            TwentySecond = false;
            TwentyThird = false;
            TwentyFourth = false;
            TwentyFifth = false;
            TwentySixth = false;
            TwentySeventh = false;
            TwentyEighth = false;
            TwentyNinth = false;
            Thirtieth = false;
            ThirtyFirst = false;
            Last = false;
        }

        [XmlAttribute]
        public DateTime BaseDateTime { get; set; }

        [XmlAttribute]
        public DtoMonthlyMode Mode { get; set; }

        //Day of week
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

        //Month Selection
        [XmlAttribute]
        public bool January { get; set; }

        [XmlAttribute]
        public bool February { get; set; }

        [XmlAttribute]
        public bool March { get; set; }

        [XmlAttribute]
        public bool April { get; set; }

        [XmlAttribute]
        public bool May { get; set; }

        [XmlAttribute]
        public bool June { get; set; }

        [XmlAttribute]
        public bool July { get; set; }

        [XmlAttribute]
        public bool August { get; set; }

        [XmlAttribute]
        public bool September { get; set; }

        [XmlAttribute]
        public bool October { get; set; }

        [XmlAttribute]
        public bool November { get; set; }

        [XmlAttribute]
        public bool December { get; set; }

        //Day selection
        [XmlAttribute]
        public bool First { get; set; }

        [XmlAttribute]
        public bool Second { get; set; }

        [XmlAttribute]
        public bool Third { get; set; }

        [XmlAttribute]
        public bool Fourth { get; set; }

        [XmlAttribute]
        public bool Fifth { get; set; }

        [XmlAttribute]
        public bool Sixth { get; set; }

        [XmlAttribute]
        public bool Seventh { get; set; }

        [XmlAttribute]
        public bool Eighth { get; set; }

        [XmlAttribute]
        public bool Ninth { get; set; }

        [XmlAttribute]
        public bool Tenth { get; set; }

        [XmlAttribute]
        public bool Eleventh { get; set; }

        [XmlAttribute]
        public bool Twelfth { get; set; }

        [XmlAttribute]
        public bool Thirteenth { get; set; }

        [XmlAttribute]
        public bool Fourteenth { get; set; }

        [XmlAttribute]
        public bool Fifteenth { get; set; }

        [XmlAttribute]
        public bool Sixteenth { get; set; }

        [XmlAttribute]
        public bool Seventeenth { get; set; }

        [XmlAttribute]
        public bool Eighteenth { get; set; }

        [XmlAttribute]
        public bool Nineteenth { get; set; }

        [XmlAttribute]
        public bool Twentieth { get; set; }

        [XmlAttribute]
        public bool TwentyFirst { get; set; }

        [XmlAttribute]
        public bool TwentySecond { get; set; }

        [XmlAttribute]
        public bool TwentyThird { get; set; }

        [XmlAttribute]
        public bool TwentyFourth { get; set; }

        [XmlAttribute]
        public bool TwentyFifth { get; set; }

        [XmlAttribute]
        public bool TwentySixth { get; set; }

        [XmlAttribute]
        public bool TwentySeventh { get; set; }

        [XmlAttribute]
        public bool TwentyEighth { get; set; }

        [XmlAttribute]
        public bool TwentyNinth { get; set; }

        [XmlAttribute]
        public bool Thirtieth { get; set; }

        [XmlAttribute]
        public bool ThirtyFirst { get; set; }

        [XmlAttribute]
        public bool Last { get; set; }
    }
}
