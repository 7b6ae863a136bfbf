using System.ServiceModel;

namespace KactusDiscovery
{
	public class ServiceWrapper<T>
	{
		public T Channel { get; private set; }

		// El contrato exige sesion, por eso NetTcpBinding y no HTTP.
		public ServiceWrapper(string servidor, string puerto)
		{
			// The type name minus its first letter: IKNmRcpspWCF gives path /KNmRcpspWCF.
			var direccion = new EndpointAddress("net.tcp://" + servidor + ":" + puerto + "/" + typeof(T).Name.Substring(1));
			Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.Transport), direccion).CreateChannel();
		}
	}
}
