/*
 * Runs the bridge server on two free loopback ports (HTTP and TCP) and calls it through
 * Client.Execution with JSON and BSON bodies over each transport, checking that the reply comes
 * back. The server-side Execution is also called directly to show an unparseable request becomes
 * an error response echoing the client GUID. Further checks cover an unreachable port raising
 * HARMONY-NOTSERVER, TCP and relay calls leaving no established connections, and the standalone
 * server process still answering after a client drops a half-sent request.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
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
		/// <summary>
		/// Binding to port 0 makes the OS pick an unused port; stopping the listener releases it so
		/// the server or a connect attempt can use the number read here.
		/// </summary>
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
				// The relay transport is pointed at the same TCP address as ConsoleServerTcp,
				// since the server is given only an HTTP and a TCP address.
				var transports = new Dictionary<HostServiceType, int> { { HostServiceType.ConsoleServerWeb, httpPort }, { HostServiceType.ConsoleServerTcp, tcpPort }, { HostServiceType.RelayServer, tcpPort } };
				foreach (var transport in transports)
				{
					var connector = new DBConnector("SymRemote:alice/secret@127.0.0.1:" + transport.Value + "!MapAsm.Mapping.TableMapper.MapTable", transport.Key, "key");
					// Each request makes the server create its Matrix_Data reply wrapper, a data object: WPF is not on this
					// machine, so the server answers with that error, and the answer is what reaches the client.
					string json = await new Symphony.Harmony.Client.Execution(connector).Call("", "{}");
					// These five bytes are the smallest BSON document: an int32 total length of 5
					// followed by the terminating zero, i.e. an empty document.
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
			// Parsing "not json" throws JsonReaderException, which the call reports inside its
			// JSON response rather than throwing.
			JObject response = JObject.Parse(new Symphony.Harmony.Server.Execution().Call("client-1", "not json", ref methodData, false, new List<string>()));
			Assert.True((bool)response["ExceptionOccured"]);
			Assert.Equal("client-1", (string)response["ClientGUID"]);
			Assert.Equal("Newtonsoft.Json.JsonReaderException", (string)response["ExceptionName"]);
		}

		[Fact]
		public async Task AServerThatCannotBeReachedRaisesNoServer()
		{
			foreach (HostServiceType transport in new[] { HostServiceType.ConsoleServerWeb, HostServiceType.ConsoleServerTcp })
			{
				// Nothing is started on the fresh port, so the connection is refused.
				var connector = new DBConnector("SymRemote:alice/secret@127.0.0.1:" + freePort() + "!MapAsm.Mapping.TableMapper.MapTable", transport);
				DataException error = await Assert.ThrowsAsync<DataException>(() => new Symphony.Harmony.Client.Execution(connector).Call("", "{}"));
				Assert.Equal("HARMONY-NOTSERVER", error.Mnemonic);
			}
		}

		/// <summary>
		/// Counts client-side connections whose remote end is the given server port and that are
		/// still established.
		/// </summary>
		static int connectionsTo(int port) =>
			IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections().Count(c => c.RemoteEndPoint.Port == port && c.State == TcpState.Established);

		[Fact]
		public async Task TcpAndRelayCallsCloseTheirConnections()
		{
			int httpPort = freePort(), tcpPort = freePort();
			using (new BridgeServer("127.0.0.1:" + httpPort, "127.0.0.1:" + tcpPort))
			{
				foreach (HostServiceType transport in new[] { HostServiceType.ConsoleServerTcp, HostServiceType.RelayServer })
				{
					var connector = new DBConnector("SymRemote:alice/secret@127.0.0.1:" + tcpPort + "!MapAsm.Mapping.TableMapper.MapTable", transport, "key");
					for (int call = 0; call < 3; call++)
						await new Symphony.Harmony.Client.Execution(connector).Call("", "{}");
					// Zero after three calls on this transport shows each call closed its socket.
					Assert.Equal(0, connectionsTo(tcpPort));
				}
			}
		}

		[Fact]
		public async Task AClientThatHangsUpMidRequestLeavesTheServerServing()
		{
			// the server program itself: an exception on a request thread ends its process
			int httpPort = freePort(), tcpPort = freePort();
			string program = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "SymphonyBridgeServer.exe"), addresses = "127.0.0.1:" + httpPort + " 127.0.0.1:" + tcpPort;
			// Under Mono the exe is run through the mono launcher, with the quoted program path as
			// its first argument.
			bool onMono = System.Type.GetType("Mono.Runtime") != null;
			var start = new ProcessStartInfo(onMono ? "mono" : program, onMono ? "\"" + program + "\" " + addresses : addresses) { UseShellExecute = false, RedirectStandardOutput = true };
			using (Process server = Process.Start(start))
			{
				try
				{
					// Blocks until the server writes its first output line, so no request is sent
					// before that.
					server.StandardOutput.ReadLine();
					using (var client = new TcpClient("127.0.0.1", httpPort))
					{
						// Content-Length promises 1000 bytes but only a few body bytes follow,
						// leaving the server waiting mid-request.
						byte[] request = Encoding.ASCII.GetBytes("POST /SymphonyBridgeServer/ExecuteCommand HTTP/1.1\r\nHost: 127.0.0.1\r\nContent-Length: 1000\r\n\r\n{\"Calling");
						client.GetStream().Write(request, 0, request.Length);
						Thread.Sleep(500);
						// Linger on with a zero timeout makes disposing the client reset the
						// connection instead of closing it gracefully.
						client.LingerState = new LingerOption(true, 0);
					}
					// Gives the server time to meet the reset before checking that it still serves
					// requests.
					Thread.Sleep(1000);
					var connector = new DBConnector("SymRemote:alice/secret@127.0.0.1:" + httpPort + "!MapAsm.Mapping.TableMapper.MapTable", HostServiceType.ConsoleServerWeb);
					Assert.Contains("Matrix_Data", await new Symphony.Harmony.Client.Execution(connector).Call("", "{}"));
				}
				finally
				{
					// Kills a still-running server so it does not outlive the test holding the
					// ports.
					if (!server.HasExited)
						server.Kill();
				}
			}
		}
	}
}
