// Stands in for the Azure relay client Microsoft.ServiceBus, which no registry serves. It holds only what
// Symphony.Harmony.Client.Execution calls: a relay address maps to the bridge server's net.tcp endpoint on the
// named host, the relay binding is a plain net.tcp binding and the behaviours add nothing to the channel.
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace Microsoft.ServiceBus
{
	/// <summary>Relay addresses</summary>
	public static class ServiceBusEnvironment
	{
		/// <summary>The net.tcp address of servicePath on the named host (the scheme names the relay only)</summary>
		public static Uri CreateServiceUri(string scheme, string serviceNamespace, string servicePath) =>
			new Uri("net.tcp://" + serviceNamespace + "/" + servicePath);
	}

	/// <summary>Relay binding: net.tcp with its default settings</summary>
	public class NetTcpRelayBinding : NetTcpBinding
	{
	}

	/// <summary>Relay credentials</summary>
	public class TokenProvider
	{
		public static TokenProvider CreateSharedAccessSignatureTokenProvider(string keyName, string sharedAccessKey) => new TokenProvider();
	}

	/// <summary>Endpoint behaviour that changes nothing</summary>
	public class UseDefaultDNSMachineNameBehavior : IEndpointBehavior
	{
		public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters) { }

		public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime) { }

		public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher) { }

		public void Validate(ServiceEndpoint endpoint) { }
	}

	/// <summary>Carries the relay credentials; changes nothing on the channel</summary>
	public class TransportClientEndpointBehavior : UseDefaultDNSMachineNameBehavior
	{
		public TokenProvider TokenProvider { get; set; }
	}
}
