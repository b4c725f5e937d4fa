/*
 * Sends a client's request, as a JSON string or a BSON stream, to the Symphony Bridge server and
 * returns the server's reply as a string. Each Execution holds one DBConnector and a flag, fixed
 * at construction, that chooses between running the server-side Execution in this process and a
 * remote call. Remote calls wrap the request in a JSON envelope carrying the client ID. doCall
 * then picks HTTP, WCF TCP or Service Bus relay from the connector's ServerType and blanks the
 * connector's credentials once a call has returned.
 */
namespace Symphony.Harmony.Client {
    using static Symphony.Harmony.Core.Tracing;
    using Newtonsoft.Json;
    using Microsoft.ServiceBus;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.Serialization.Json;
    using System.Text;
    using System.ServiceModel;
    using System.ServiceModel.Description;
    using System.Threading.Tasks;
    using System.Net.Http;
    using System.Diagnostics;

    /// <summary>
    /// All calls from one instance share the connector, so the credential blanking in doCall
    /// affects every later call made with that connector.
    /// </summary>
    public class Execution {
        DBConnector mConnector;
        bool mDoInProcess = false;

        public Execution(DBConnector connector) {
            mConnector = connector;
            // Only a Direct server type runs in process; every other type goes through doCall.
            mDoInProcess = connector.ServerType == HostServiceType.Direct;
        }

        public Execution(DBConnector connector, bool doInProcess) {
            mConnector = connector;
            mDoInProcess = doInProcess;
        }

        public async Task<string> Call(string clientID, string jsonRequest) {
            String result;

            if (mDoInProcess) {
                result = callInProcess(clientID, jsonRequest, false);
            } else {
                // The request JSON becomes a string property, so it is escaped inside the
                // envelope, e.g. {"CallingClientGUID":"abc","CoreParserObject":"{\"x\":1}"}.
                result = await doCall(JsonConvert.SerializeObject(new { CallingClientGUID = clientID, CoreParserObject = jsonRequest }));
            }
            return result;
        }

        public async Task<string> Call(string clientID, MemoryStream bsonRequest) {
			String result;

            if (mDoInProcess) {
                // ToArray copies the whole stream buffer whatever its Position, and the base64
                // text travels as a string with the binary flag set to true.
                result = callInProcess(clientID, Convert.ToBase64String(bsonRequest.ToArray()), true);
            } else {
                // InBinaryMode is sent as the string "True", not as a JSON boolean.
                result = await doCall(JsonConvert.SerializeObject(new { CallingClientGUID = clientID, InBinaryMode = "True", CoreParserObject = Convert.ToBase64String(bsonRequest.ToArray()) }));
            }
            return result;
        }

        private string callInProcess(string clientID, string request, bool doingBSON) {
            // A new server Execution and a new Matrix_Data are made for each call, so nothing
            // carries over between calls; the data filled in by ref and the empty list are
            // discarded.
            Symphony.Harmony.Server.Execution execution = new Symphony.Harmony.Server.Execution();
            Symphony.Harmony.Model.Matrix_Data methodData = new Symphony.Harmony.Model.Matrix_Data();
            return execution.Call(clientID, request, ref methodData, doingBSON, new List<string>());
        }

        private async Task<string> doCall(string request) {
            String jsonCommand = request;
            String result;
            String toServer = "";

            result = "";
            try {
				// A ServerType that matches no case, such as Direct when the second constructor
				// forced a remote call, sends nothing and returns the empty result.
				switch (mConnector.ServerType) {
					case HostServiceType.ConsoleServerWeb:
					case HostServiceType.ServiceServerWeb:
                        Debug.WriteLine("(JSON)Server type call (WEB) : " + TraceInstance.FormatDateTime(mConnector));
						toServer = "http://" + mConnector.DBServer + "/SymphonyBridgeServer/ExecuteCommand";
                        result = await makeRemoteWebCall(mConnector, toServer, jsonCommand, mConnector.WaitTimeInSeconds);
						break;
					case HostServiceType.ConsoleServerTcp:
					case HostServiceType.ServiceServerTcp:
                        Debug.WriteLine("(JSON)Server type call (TCP) : " + TraceInstance.FormatDateTime(mConnector));
						toServer = "net.tcp://" + mConnector.DBServer + "/SymphonyBridgeService";
                        result = await makeRemoteTcpCall(mConnector, toServer, jsonCommand, mConnector.WaitTimeInSeconds);
						break;
					case HostServiceType.RelayServer:
                        Debug.WriteLine("(JSON)Server type call (Relay) : " + TraceInstance.FormatDateTime(mConnector));
                        toServer = mConnector.DBServer;
						result = await makeRelayCall(mConnector, toServer, mConnector.DBServerKey, jsonCommand, mConnector.WaitTimeInSeconds);
						break;
					case HostServiceType.IISServer:
                        Debug.WriteLine("(JSON)Server type call (IIS) : " + TraceInstance.FormatDateTime(mConnector));
						toServer = "http://" + mConnector.DBServer + "/SymphonyBridgeServer.svc/ExecuteCommand";
                        result = await makeRemoteWebCall(mConnector, toServer, jsonCommand, mConnector.WaitTimeInSeconds);
						break;
				}
			} catch (Exception) {
				throw new DataException("HARMONY-NOTSERVER", "No Symphony Bridge Server can be located");
			}
			// On the path that returns, the user name, password and token are cleared, so the
			// connector carries none of them into a later call.
			mConnector.DBUserName = string.Empty;
			mConnector.DBPassword = string.Empty;
			mConnector.DBAuthToken = string.Empty;
			return result;
		}

		private static async Task<String> makeRemoteWebCall(DBConnector connector, String toServer, String jsonCommand, int waitTime) {
			using (HttpClient httpClient = new HttpClient()) {
				// waitTime is whole seconds, e.g. 30 gives a 30-second limit; HttpClient rejects a
				// zero or negative Timeout, and doCall reports that as the not-server error.
				httpClient.Timeout = new System.TimeSpan(0, 0, 0, waitTime, 0);

                ByteArrayContent buffer = new ByteArrayContent(UTF8Encoding.UTF8.GetBytes(jsonCommand));
                // The reply body is read whatever the HTTP status, so an error page comes back as
                // the result.
                HttpResponseMessage response = await httpClient.PostAsync(toServer, buffer);
                return await response.Content.ReadAsStringAsync();
			}
		}

		private static async Task<String> makeRemoteTcpCall(DBConnector connector, String toServer, String jsonCommand, int waitTime) {
			try {
				NetTcpBinding tcpBinding = new NetTcpBinding();
				// Allows replies up to 65,536,000 bytes (62.5 MiB) instead of the binding's
				// smaller default.
				tcpBinding.MaxReceivedMessageSize = 65536000;
				using ChannelFactory<ISymphonyBridgeServiceChannel> channelFactory = new ChannelFactory<ISymphonyBridgeServiceChannel>(tcpBinding, toServer);
				channelFactory.Endpoint.Behaviors.Add(new UseDefaultDNSMachineNameBehavior());
				ISymphonyBridgeServiceChannel exeCmdChannel = channelFactory.CreateChannel();
				byte[] messageBytes = Encoding.UTF8.GetBytes(jsonCommand);
				MemoryStream messageStream = new MemoryStream(messageBytes);
				// The method has no await, so this blocking WCF call runs on the caller's thread
				// before the task is returned.
				Stream responseStream = exeCmdChannel.ExecuteCommand(messageStream);
				using StreamReader reader = new StreamReader(responseStream, System.Text.Encoding.Unicode);
                return reader.ReadToEnd();
			} catch (AggregateException aggEx) {
				throw aggEx.InnerExceptions[0];
			}
		}

		private static async Task<String> makeRelayCall(DBConnector connector, String toServer, String serverKey, String jsonCommand, int waitTime) {
			try {
				NetTcpRelayBinding tcpBinding = new NetTcpRelayBinding();
				tcpBinding.MaxReceivedMessageSize = 65536000;
				using ChannelFactory<SymphonyBridgeServerCore.Interface.ISymphonyBridgeService> channelFactory = new ChannelFactory<SymphonyBridgeServerCore.Interface.ISymphonyBridgeService>(tcpBinding, new EndpointAddress(Microsoft.ServiceBus.ServiceBusEnvironment.CreateServiceUri("sb", toServer, "SymphonyBridgeService")));
                TransportClientEndpointBehavior transportClientEndpointBehavior = new TransportClientEndpointBehavior();
                // Authenticates with a shared access signature using the RootManageSharedAccessKey
                // key name and the connector's DBServerKey.
                transportClientEndpointBehavior.TokenProvider = Microsoft.ServiceBus.TokenProvider.CreateSharedAccessSignatureTokenProvider("RootManageSharedAccessKey", serverKey);
				channelFactory.Endpoint.Behaviors.Add(transportClientEndpointBehavior);
				SymphonyBridgeServerCore.Interface.ISymphonyBridgeService exeCmdChannel = channelFactory.CreateChannel();
				byte[] messageBytes = Encoding.UTF8.GetBytes(jsonCommand);
				MemoryStream messageStream = new MemoryStream(messageBytes);
				Stream responseStream = exeCmdChannel.ExecuteCommand(messageStream);
				using StreamReader reader = new StreamReader(responseStream);
                return reader.ReadToEnd();
			} catch (AggregateException aggEx) {
				throw aggEx.InnerExceptions[0];
			}
        }
    }

    /// <summary>
    /// Joins the service contract with IClientChannel so that the TCP path's ChannelFactory
    /// produces a channel usable as both.
    /// </summary>
    public interface ISymphonyBridgeServiceChannel : SymphonyBridgeServerCore.Interface.ISymphonyBridgeService, IClientChannel {
    }
}
