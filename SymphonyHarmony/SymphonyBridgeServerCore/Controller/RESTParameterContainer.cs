/*
 * Holds REST call parameters serialized through RESTParameterObjectConverter. An empty list is
 * written as an empty-class object and read back as null.
 */
using System.Collections.Generic;
using Symphony.Conductor.Model;
using Symphony.Harmony.Core;
using Newtonsoft.Json;
using System.Runtime.InteropServices;

namespace SymphonyBridgeServerCore.Controller
{
    public class RESTParameterContainer
    {
        public RESTParameterContainer()
        {
            ParameterCollection = new List<object>();
        }

        [JsonProperty]
        [JsonConverter(typeof(RESTParameterObjectConverter))]
        public List<object> ParameterCollection { get; [param: In]
				set; }
    }
}
