/*
 * Pairs a result of type T with a timestamp string.
 */
using Newtonsoft.Json;

namespace MIVONEX.RT.API.ServiceHttpClients
{
    internal class ETagResult<T>
    {
        public T Result { get; set; }
        public string TimeStamp { get; set; }
    }
}
