/*
 * Records who holds a process lock, by user name and SID, and builds that record from stored text.
 */
using System;
using Newtonsoft.Json;

namespace MIVONEX.Common.DTO
{
    public class DtoProcessLockData
    {
        public string UserName { get; set; }
        public string SID { get; set; }

        public static DtoProcessLockData ConstructFromJsonString(string jsonData)
        {
            // Null, empty or whitespace-only input throws ArgumentNullException.
            if (string.IsNullOrWhiteSpace(jsonData))
            {
                throw new ArgumentNullException("jsonData");
            }

            jsonData = jsonData.Trim();
            // After trimming, text enclosed in braces is parsed as JSON. Any other text, for
            // example "  admin ", becomes UserName "admin" with SID left null.
            if (jsonData.StartsWith("{") && jsonData.EndsWith("}"))
            {
                return JsonConvert.DeserializeObject<DtoProcessLockData>(jsonData);
            }

            //Backwards compatibility as lock info is stored only in this property and the Username
            return new DtoProcessLockData() { UserName = jsonData };
        }
    }
}
