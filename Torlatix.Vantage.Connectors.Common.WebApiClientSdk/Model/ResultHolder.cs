/*
 * Pairs a SkillDocument with named file contents held as byte arrays.
 */
namespace Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Model
{
    using System.Collections.Generic;

    public class ResultHolder
    {
        public IEnumerable<KeyValuePair<string, byte[]>> Files { get; set; }

        public SkillDocument Document { get; set; }
    }
}
