/*
 * Declares a WCF service contract with a single operation that receives a request stream and
 * returns a response stream. Description attributes label the service and its operation.
 */
using System.ComponentModel;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Conductor = Symphony.Conductor;
using Symphony.Harmony.Core;
using Symphony.Harmony.Server;
using Symphony.Harmony.Model;

namespace SymphonyBridgeServerCore.Interface
{
    [ServiceContract(Namespace = "bridgeservice.example")]
    [Description("Symphony Bridge Server")]
    public interface ISymphonyBridgeService
    {
        [OperationContract]
        [Description("Execute command")]
        Stream ExecuteCommand(
            [System.Runtime.InteropServices.In]Stream requestJson);  
    }
}
