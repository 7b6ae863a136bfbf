using System.ServiceModel;

namespace KactusDiscovery
{
	public class ServiceWrapper<T>
	{
		public T Channel { get; private set; }

		// valueA: host del servidor de aplicaciones; valueB: su puerto.
		// El contrato exige sesion, por eso NetTcpBinding y no HTTP.
		public ServiceWrapper(string valueA, string valueB)
		{
			var direccion = new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name.Substring(1));
			Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.Transport), direccion).CreateChannel();
		}
	}
}
