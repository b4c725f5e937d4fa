/*
 * Carries a list of data objects for a JSON response, serialized through
 * DataObjectCollectionConverter; the constructor starts it as an empty list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Symphony.Harmony.Core;
using Symphony.Conductor.Model;

namespace Symphony.Harmony.Server
{
    public class ExecuteControllerComms
    {
        [JsonProperty]
        [JsonConverter(typeof(DataObjectCollectionConverter))]
        public List<DataObjectBase> ResponseCollection;

        public ExecuteControllerComms()
        {
            ResponseCollection = new List<DataObjectBase>();
        }
    }
}
