// Stand-in for the Kactus application server: it hosts the KNmRcpspWCF service that KNmRcpsp calls,
// with its data in memory (per company, per provider, records that are lines of text).
// A packet is records joined with "\n", as UTF-8 bytes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using KNmRcpspBD.ServiceReference;

namespace KNmRcpspWCF
{
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
	public class ServidorKNmRcpsp : IKNmRcpspWCF
	{
		private static readonly Dictionary<string, Dictionary<string, List<string>>> datos = new Dictionary<string, Dictionary<string, List<string>>>();
		private static string g_usuario;
		private static string g_clave;

		private string usuario;
		private string empresa = "";
		private readonly Dictionary<string, object[]> parametros = new Dictionary<string, object[]>();

		public static ServiceHost Abrir(int puerto, string usuario, string clave)
		{
			g_usuario = usuario;
			g_clave = clave;
			var host = new ServiceHost(typeof(ServidorKNmRcpsp));
			host.AddServiceEndpoint(typeof(IKNmRcpspWCF), new NetTcpBinding(SecurityMode.Transport), "net.tcp://localhost:" + puerto + "/KNmRcpspWCF");
			host.Open();
			return host;
		}

		public static void Main(string[] args)
		{
			Abrir(int.Parse(args[0]), args[1], args[2]);
			Console.WriteLine("KNmRcpspWCF escuchando en net.tcp://localhost:" + args[0] + "/KNmRcpspWCF");
			Thread.Sleep(Timeout.Infinite);
		}

		private Dictionary<string, List<string>> Proveedores()
		{
			if (usuario == null)
			{
				throw new FaultException("Sesión no iniciada");
			}
			Dictionary<string, List<string>> proveedores;
			if (!datos.TryGetValue(empresa, out proveedores))
			{
				datos[empresa] = proveedores = new Dictionary<string, List<string>>();
			}
			return proveedores;
		}

		private List<string> Registros(string ProviderName)
		{
			List<string> registros;
			if (!Proveedores().TryGetValue(ProviderName, out registros))
			{
				throw new FaultException("Proveedor desconocido: " + ProviderName);
			}
			return registros;
		}

		private List<string> Agregar(string ProviderName, IEnumerable<string> nuevos)
		{
			var proveedores = Proveedores();
			List<string> registros;
			if (!proveedores.TryGetValue(ProviderName, out registros))
			{
				proveedores[ProviderName] = registros = new List<string>();
			}
			registros.AddRange(nuevos);
			return registros;
		}

		// Un registro cumple cuando contiene cada valor no vacio.
		private static bool Cumple(string registro, object[] valores)
		{
			return valores.All(v => v == null || v.ToString() == "" || registro.Contains(v.ToString()));
		}

		private static byte[] Paquete(IEnumerable<string> registros)
		{
			return Encoding.UTF8.GetBytes(string.Join("\n", registros));
		}

		private static string[] Leer(object paquete)
		{
			return Encoding.UTF8.GetString((byte[]) paquete).Split('\n');
		}

		public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			if (pDataIN[0].Equals(g_usuario) && pDataIN[1].Equals(g_clave))
			{
				usuario = g_usuario;
				pDataOUT = new object[] { usuario };
				pStError = "";
				return 0;
			}
			pDataOUT = null;
			pStError = "Usuario o clave no válidos";
			return 1;
		}

		public void AsignaEmpresa(object[] pDataIN)
		{
			Proveedores();
			empresa = (string) pDataIN[0];
		}

		public object AS_GetProviderNames()
		{
			return Paquete(Proveedores().Keys);
		}

		public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
		{
			Agregar(ProviderName, Leer(Delta));
			ErrorCount = 0;
			return null;
		}

		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
		{
			var valores = Params;
			var registros = Registros(ProviderName).Where(r => Cumple(r, valores)).ToList();
			if (Count > 0)
			{
				registros = registros.Take(Count).ToList();
			}
			RecsOut = registros.Count;
			parametros[ProviderName] = Params;
			return Paquete(registros);
		}

		public object AS_GetParams(string ProviderName, ref object OwnerData)
		{
			Proveedores();
			object[] valores;
			parametros.TryGetValue(ProviderName, out valores);
			return Paquete((valores ?? new object[0]).Select(v => v.ToString()));
		}

		public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
		{
			var fila = Leer(Row);
			return Paquete(Registros(ProviderName).Where(fila.Contains));
		}

		public object AS_DataRequest(string ProviderName, object[] Data)
		{
			return Registros(ProviderName).Count(r => Cumple(r, Data));
		}

		public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
		{
			var valores = new object[] { Params };
			Params = Registros(ProviderName).RemoveAll(r => Cumple(r, valores));
		}

		public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
		{
			var sentencia = (string) pDataIN[0];
			if (sentencia.StartsWith("SELECT * FROM "))
			{
				pDataOUT = Registros(sentencia.Substring(14)).ToArray<object>();
				pStError = "";
				return 0;
			}
			pDataOUT = null;
			pStError = "Sentencia no soportada: " + sentencia;
			return 1;
		}

		public int Generic(object[] pDataIN, out object[] pDataOUT)
		{
			Proveedores();
			pDataOUT = pDataIN;
			return pDataIN.Length;
		}

		public DateTime BuscarFechaServidor()
		{
			Proveedores();
			return DateTime.Now;
		}

		public void ActualizarSalidas(string pStCodProg)
		{
			Agregar("SALIDAS", new[] { pStCodProg });
		}

		public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
		{
			Proveedores();
			var sufijo = string.IsNullOrEmpty(pStParams) ? "" : " " + pStParams;
			pDataOUT = pArrPrograma.Select(c => (object) (Path.Combine(Directory.GetCurrentDirectory(), c + ".exe") + sufijo)).ToArray();
		}

		public int GenerarRMT(object[] pDataIN)
		{
			return Agregar("RMT", new[] { string.Join("\t", pDataIN) }).Count;
		}
	}
}
