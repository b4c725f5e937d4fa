using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Symphony.Harmony;
using Symphony.Harmony.Model;
using SymphonyBridgeServerCore;
using Xunit;

namespace Symphony.Tests
{
	/// <summary>
	/// The Symphony Bridge Server, started on 127.0.0.1, reached by Client.Execution over each transport.
	/// </summary>
	public class BridgeServerTests
	{
		static int freePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		[Fact]
		public async Task EveryTransportReachesTheServerAndBringsItsReplyBack()
		{
			int httpPort = freePort(), tcpPort = freePort();
			using (new BridgeServer("127.0.0.1:" + httpPort, "127.0.0.1:" + tcpPort))
			{
				var transports = new Dictionary<HostServiceType, int> { { HostServiceType.ConsoleServerWeb, httpPort }, { HostServiceType.ConsoleServerTcp, tcpPort }, { HostServiceType.RelayServer, tcpPort } };
				foreach (var transport in transports)
				{
					var connector = new DBConnector("SymRemote:alice/secret@127.0.0.1:" + transport.Value + "!MapAsm.Mapping.TableMapper.MapTable", transport.Key, "key");
					// Each request makes the server create its Matrix_Data reply wrapper, a data object: WPF is not on this
					// machine, so the server answers with that error, and the answer is what reaches the client.
					string json = await new Symphony.Harmony.Client.Execution(connector).Call("", "{}");
					string bson = await new Symphony.Harmony.Client.Execution(connector).Call("", new MemoryStream(new byte[] { 5, 0, 0, 0, 0 }));
					Assert.Contains("Matrix_Data", json);
					Assert.Contains("Matrix_Data", bson);
				}
			}
		}

		[Fact]
		public void ARequestThatDoesNotDeserialiseGetsAnErrorResponse()
		{
			// no reply wrapper: Matrix_Data, a data object, cannot be created without WPF
			Matrix_Data methodData = null;
			JObject response = JObject.Parse(new Symphony.Harmony.Server.Execution().Call("client-1", "not json", ref methodData, false, new List<string>()));
			Assert.True((bool)response["ExceptionOccured"]);
			Assert.Equal("client-1", (string)response["ClientGUID"]);
			Assert.Equal("Newtonsoft.Json.JsonReaderException", (string)response["ExceptionName"]);
		}
	}
}
