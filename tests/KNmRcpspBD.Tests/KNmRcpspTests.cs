/*
 * Tests KNmRcpsp against the in-process stub server. Each test instance opens a ServiceHost on a
 * fixed port and points a KNmRcpsp at it, and most tests log in through Entrar before calling
 * provider methods. Dispose closes both. The stub keeps records in a static dictionary, so data
 * outlives each host and each test, which is why every test writes to its own provider name.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using KNmRcpspBD;
using KNmRcpspWCF;
using Xunit;

namespace KNmRcpspBD.Tests
{
	// Cada prueba hace lo que hace el cliente Delphi: crea KNmRcpsp, se conecta al servidor
	// de aplicaciones (el sustituto de stubs/KNmRcpspWCF, abierto aqui mismo) e inicia sesion.
	public class KNmRcpspTests : IDisposable
	{
		private const int Puerto = 18731;
		/// <summary>
		/// xUnit builds a new instance per test, so every test opens a fresh host here, and Dispose
		/// must close it before the next test reopens the same port.
		/// </summary>
		private ServiceHost host = ServidorKNmRcpsp.Abrir(Puerto, "ADMIN", "clave");
		private readonly KNmRcpsp com = new KNmRcpsp();
		private object owner = null;

		public KNmRcpspTests()
		{
			com.Set_Appserver("localhost", Puerto.ToString());
		}

		public void Dispose()
		{
			com.Dispose();
			host.Close();
		}

		private int Login(string clave, out object datos, out string error)
		{
			return com.ProgramLogin(new object[] { "ADMIN", clave }, out datos, out error);
		}

		private void Entrar()
		{
			object datos;
			string error;
			Assert.Equal(0, Login("clave", out datos, out error));
		}

		private static byte[] Paquete(params string[] registros)
		{
			return Encoding.UTF8.GetBytes(string.Join("\n", registros));
		}

		private static string Texto(object paquete)
		{
			return Encoding.UTF8.GetString((byte[]) paquete);
		}

		private void Guardar(string proveedor, params string[] registros)
		{
			int errores;
			// The stub returns null with ErrorCount 0, and the assertion expects that null to
			// reach the caller as DBNull.Value.
			Assert.Equal(DBNull.Value, com.AS_ApplyUpdates(proveedor, Paquete(registros), 0, out errores, ref owner));
			Assert.Equal(0, errores);
		}

		private string Leer(string proveedor, ref object parametros, out int cuantos)
		{
			return Texto(com.AS_GetRecords(proveedor, -1, out cuantos, 0, null, ref parametros, ref owner));
		}

		[Fact]
		public void IniciarSesion()
		{
			object datos;
			string error;
			Assert.Equal(1, Login("otra", out datos, out error));
			Assert.Equal("Usuario o clave no válidos", error);
			Assert.Equal(0, Login("clave", out datos, out error));
			Assert.Equal(new object[] { "ADMIN" }, (object[]) datos);
		}

		[Fact]
		public void GuardarYLeer()
		{
			Entrar();
			Guardar("CLIENTES", "1 Ana", "2 Luis");
			object parametros = DBNull.Value;
			int cuantos;
			Assert.Equal("1 Ana\n2 Luis", Leer("CLIENTES", ref parametros, out cuantos));
			Assert.Equal(2, cuantos);
			Assert.Equal("", parametros);
			parametros = "Luis";
			// Only records containing "Luis" match, so "1 Ana" fails, "2 Luis" passes, and the
			// count is 1.
			Assert.Equal("2 Luis", Leer("CLIENTES", ref parametros, out cuantos));
			Assert.Equal(1, cuantos);
		}

		[Fact]
		public void OtrasLlamadasDelProveedor()
		{
			Entrar();
			Guardar("PEDIDOS", "1 mesa", "2 silla", "3 silla roja");
			Assert.Contains("PEDIDOS", Texto(com.AS_GetProviderNames()).Split('\n'));
			object parametros = "silla";
			int cuantos;
			Leer("PEDIDOS", ref parametros, out cuantos);
			// The stub remembers the last AS_GetRecords parameters per provider in this session,
			// so this returns the "silla" from the read above.
			Assert.Equal("silla", Texto(com.AS_GetParams("PEDIDOS", ref owner)));
			// Rows come back in stored order, not request order, and "9 nada" drops out because no
			// record equals it.
			Assert.Equal("1 mesa\n3 silla roja", Texto(com.AS_RowRequest("PEDIDOS", Paquete("3 silla roja", "1 mesa", "9 nada"), 0, ref owner)));
			// Counts records containing every non-empty value, so "" is ignored and the two silla
			// rows remain.
			Assert.Equal(2, com.AS_DataRequest("PEDIDOS", new object[] { "silla", "" }));
			parametros = "silla";
			com.AS_Execute("PEDIDOS", "", ref parametros, ref owner);
			// Deletes records containing "silla" and returns the deleted count through parametros,
			// leaving only "1 mesa".
			Assert.Equal(2, parametros);
			parametros = "";
			Assert.Equal("1 mesa", Leer("PEDIDOS", ref parametros, out cuantos));
		}

		[Fact]
		public void AsignarEmpresa()
		{
			Entrar();
			Guardar("NOMINA", "1");
			com.AsignaEmpresa(new object[] { "EMPRESA2" });
			// NOMINA was saved under the default empty company, so it is not listed for EMPRESA2.
			Assert.DoesNotContain("NOMINA", Texto(com.AS_GetProviderNames()).Split('\n'));
		}

		[Fact]
		public void LlamadasDeKactus()
		{
			Entrar();
			object salida;
			Assert.Equal(2, com.Generic(new object[] { "a", 7 }, out salida));
			Assert.Equal(new object[] { "a", 7 }, (object[]) salida);
			Assert.InRange(com.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
			com.ActualizarSalidas("KNM001");
			com.BuscarPathProgramaArreglo(new object[] { "KNM001" }, "-x", "A", "ADMIN", out salida);
			Assert.Equal(System.IO.Path.Combine(Environment.CurrentDirectory, "KNM001.exe") + " -x", ((object[]) salida)[0]);
			// Returns the RMT count after appending, so 1 holds only while no other test writes
			// RMT to the same company.
			Assert.Equal(1, com.GenerarRMT(new object[] { "a", "b" }));
			string error;
			Assert.Equal(0, com.EjecutarSQL(new object[] { "SELECT * FROM SALIDAS" }, out salida, out error));
			Assert.Equal(new object[] { "KNM001" }, (object[]) salida);
			Assert.Equal(1, com.EjecutarSQL(new object[] { "DELETE FROM RMT" }, out salida, out error));
			Assert.Equal("Sentencia no soportada: DELETE FROM RMT", error);
		}

		[Fact]
		public void FallaDelServidor()
		{
			Entrar();
			object parametros = DBNull.Value;
			int cuantos;
			var ex = Assert.Throws<COMException>(() => Leer("NO_EXISTE", ref parametros, out cuantos));
			Assert.Equal("Proveedor desconocido: NO_EXISTE", ex.Message);
		}

		[Fact]
		public void ReconectarTrasCaidaDelServidor()
		{
			Entrar();
			Guardar("FACTURAS", "F1");
			host.Close();
			host = ServidorKNmRcpsp.Abrir(Puerto, "ADMIN", "clave");
			object parametros = DBNull.Value;
			int cuantos;
			// Passes only if F1 survives the restart, which the stub's static data gives, and if
			// the new session is logged in again, since the stub throws on calls in a session
			// without a user.
			Assert.Equal("F1", Leer("FACTURAS", ref parametros, out cuantos));
		}

		[Fact]
		public void LlamadaTrasDispose()
		{
			Entrar();
			com.Dispose();
			Assert.Throws<COMException>(() => com.AS_GetProviderNames());
		}
	}
}
