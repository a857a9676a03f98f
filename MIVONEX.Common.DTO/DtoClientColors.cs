/*
 * Holds six colour values for a client and converts them to and from one semicolon-separated
 * string. The string constructor parses that string and falls back to fixed defaults when it is
 * null or blank. ToString writes the values back in the same order, so the two round-trip. Equals
 * compares all six values, and GetHashCode hashes the joined string, so equal objects get equal
 * hash codes.
 */
namespace MIVONEX.Common.DTO
{
    public class DtoClientColors
    {
        public DtoClientColors()
        {

        }
        public DtoClientColors(string colors)
        {
            if (!string.IsNullOrWhiteSpace(colors))
            {
                // Segments map by position after empty ones are dropped, so "a;;b;c;d;e;f" gives a
                // to f. Fewer than six non-empty segments make the indexing throw
                // IndexOutOfRangeException.
                var splittedColors = colors.Split(new[] { ";" }, System.StringSplitOptions.RemoveEmptyEntries);

                PrimaryColor = splittedColors[0];
                SecondaryColor = splittedColors[1];
                TerciaryColor = splittedColors[2];
                BorderColor = splittedColors[3];
                PrimaryFontColor = splittedColors[4];
                SecondaryFontColor = splittedColors[5];
            }
            else
            {
                PrimaryColor = "1984c8";
                SecondaryColor = "67AFE9";
                TerciaryColor = "f5f5f5";
                BorderColor = "e7e7e7";
                PrimaryFontColor = "333333";
                SecondaryFontColor = "333333";
            }
        }

        public string PrimaryColor { get; set; }
        public string SecondaryColor { get; set; }
        public string TerciaryColor { get; set; }
        public string BorderColor { get; set; }
        public string PrimaryFontColor { get; set; }
        public string SecondaryFontColor { get; set; }

        public override string ToString()
        {
            return string.Format("{0};{1};{2};{3};{4};{5}", PrimaryColor, SecondaryColor, TerciaryColor, BorderColor, PrimaryFontColor, SecondaryFontColor);
        }

        public override bool Equals(object obj)
        {
            var other = obj as DtoClientColors;
            return other != null &&
                   this.PrimaryColor == other.PrimaryColor &&
                   this.SecondaryColor == other.SecondaryColor &&
                   this.TerciaryColor == other.TerciaryColor &&
                   this.BorderColor == other.BorderColor &&
                   this.PrimaryFontColor == other.PrimaryFontColor &&
                   this.SecondaryFontColor == other.SecondaryFontColor;
        }


        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }
    }
}
