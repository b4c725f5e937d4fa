/*
 * Wraps one data object for REST transfer and serializes it through DataObjectConverter, so its
 * concrete class travels with it.
 */
using Symphony.Conductor.Model;
using Symphony.Harmony.Core;
using Newtonsoft.Json;

namespace SymphonyBridgeServerCore.Controller
{
    public class RESTObjectContainer
    {
        [JsonProperty]
        [JsonConverter(typeof(DataObjectConverter))]
        public DataObjectBase DataObjectItem;
    }
}
