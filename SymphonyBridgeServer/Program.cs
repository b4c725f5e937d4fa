using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using Symphony.Conductor.Static;
using Symphony.ConductorWPF;
using Symphony.Core;
using Symphony.Harmony.Model;
using SymphonyBridgeServerCore.Interface;

namespace SymphonyBridgeServerCore
{
    /// <summary>
    /// The Symphony Bridge Server: serves ISymphonyBridgeService over net.tcp and POST .../SymphonyBridgeServer/ExecuteCommand over HTTP,
    /// passing each client request to Symphony.Harmony.Server.Execution.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall)]
    public class SymphonyBridgeService : ISymphonyBridgeService
    {
        /// <summary>
        /// The whole body is read as UTF-8 before anything runs; the reply has the same format as
        /// Reply.
        /// </summary>
        public Stream ExecuteCommand(Stream requestJson)
        {
            return new MemoryStream(Reply(new StreamReader(requestJson, Encoding.UTF8).ReadToEnd()));
        }

        /// <summary>
        /// Run the client's envelope and return the reply as Unicode text with its byte-order mark (read by the TCP, relay and HTTP clients);
        /// a request that fails before Server.Execution answers gets the error text
        /// </summary>
        public static byte[] Reply(string envelope)
        {
            string response;
            try
            {
                response = execute(envelope);
            }
            catch (Exception ex)
            {
                DebugView.WriteException(ex);
                // The exception text is returned with the same encoding and byte-order mark as a
                // normal reply.
                response = ex.Message;
            }
            // Encoding.Unicode is UTF-16 little-endian with a 2-byte preamble, so a reply of "ok"
            // is 2 + 4 = 6 bytes.
            return Encoding.Unicode.GetPreamble().Concat(Encoding.Unicode.GetBytes(response)).ToArray();
        }

        /// <summary>
        /// Run the envelope {CallingClientGUID, InBinaryMode, CoreParserObject} through Server.Execution; a first call without a client GUID gets a new one
        /// </summary>
        private static string execute(string envelope)
        {
            JObject request = JObject.Parse(envelope);
            // A missing CallingClientGUID casts to null and is treated like an empty one.
            string clientID = (string)request["CallingClientGUID"];
            // The service is per call and keeps no state, so a client must send back the GUID it
            // was given to be seen as the same client.
            if (string.IsNullOrEmpty(clientID))
                clientID = Guid.NewGuid().ToString();
            Matrix_Data methodData = new Matrix_Data();
            // InBinaryMode is compared case-sensitively with "True"; a missing field means false.
            return new Symphony.Harmony.Server.Execution().Call(clientID, (string)request["CoreParserObject"], ref methodData,
                (string)request["InBinaryMode"] == "True", new List<string>());
        }
    }

    public class BridgeServer : IDisposable
    {
        HttpListener mListener;
        ServiceHost mHost;

        /// <summary>
        /// Start serving on http://{httpServer}/SymphonyBridgeServer/ExecuteCommand and net.tcp://{tcpServer}/SymphonyBridgeService (server = host:port)
        /// </summary>
        public BridgeServer(string httpServer, string tcpServer)
        {
            // Set before the service host opens, so no call can arrive while it is still false.
            ThreadSafe.RunningAsServer = true;
            DebugView.RegisterDebugLogging(new DebugLogging());

            NetTcpBinding tcpBinding = new NetTcpBinding();
            // 65536000 bytes is 62.5 MiB, 1000 times the NetTcpBinding default of 65536.
            tcpBinding.MaxReceivedMessageSize = 65536000;
            mHost = new ServiceHost(typeof(SymphonyBridgeService));
            mHost.AddServiceEndpoint(typeof(ISymphonyBridgeService), tcpBinding, "net.tcp://" + tcpServer + "/SymphonyBridgeService");
            // The TCP host opens first; if it or the HTTP listener fails, the exception leaves the
            // constructor.
            mHost.Open();

            mListener = new HttpListener();
            // An HttpListener prefix must end in '/', and it matches every path below it, so any
            // URL under SymphonyBridgeServer/ gets the same handling.
            mListener.Prefixes.Add("http://" + httpServer + "/SymphonyBridgeServer/");
            mListener.Start();
            // A background thread does not keep the process alive.
            new Thread(serveHttp) { IsBackground = true }.Start();
        }

        private void serveHttp()
        {
            while (mListener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // GetContext blocks until a request arrives; Dispose closing the listener
                    // makes it throw.
                    context = mListener.GetContext();
                }
                catch (HttpListenerException)
                {
                    // The listener was closed, so the accept loop ends.
                    return;
                }
                // Each request runs on the thread pool, so a slow Server.Execution call does not
                // hold up accepting the next one.
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try
                    {
                        // Disposing the response sends the reply and closes the connection.
                        using (HttpListenerResponse response = context.Response)
                        {
                            byte[] reply = SymphonyBridgeService.Reply(new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd());
                            response.OutputStream.Write(reply, 0, reply.Length);
                        }
                    }
                    catch (Exception ex)
                    {
                        // the client went away before or while its request was read or the reply written
                        DebugView.WriteException(ex);
                    }
                });
            }
        }

        public void Dispose()
        {
            // Closing the listener first stops the HTTP accept thread before the TCP host goes
            // down.
            mListener.Close();
            mHost.Close();
        }

        /// <summary>
        /// SymphonyBridgeServer.exe httpHost:port tcpHost:port — runs until stopped
        /// </summary>
        public static void Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("usage: SymphonyBridgeServer <httpHost:port> <tcpHost:port>");
                // Exits before any endpoint is opened.
                Environment.Exit(1);
            }
            using (new BridgeServer(args[0], args[1]))
            {
                Console.WriteLine("Symphony Bridge Server: http://" + args[0] + "/SymphonyBridgeServer/ExecuteCommand, net.tcp://" + args[1] + "/SymphonyBridgeService");
                // Blocks the main thread for good; the process ends only when it is stopped from
                // outside.
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
