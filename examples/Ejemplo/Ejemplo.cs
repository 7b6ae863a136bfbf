// Plays the Kactus Delphi client's part: creates KNmRcpsp, connects, logs in, picks the company,
// saves the lines of standard input as records of PROVIDER and reads them back.
// mono Ejemplo.exe HOST PORT USER PASSWORD COMPANY PROVIDER < records.txt
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using KNmRcpspBD;

namespace Ejemplo
{
	public static class Programa
	{
		public static int Main(string[] args)
		{
			var com = new KNmRcpsp();
			try
			{
				com.Set_Appserver(args[0], args[1]);
				object datos;
				string error;
				// A non-zero result means the login was refused, and error then holds the server's
				// message.
				if (com.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error) != 0)
				{
					Console.WriteLine(error);
					return 1;
				}
				com.AsignaEmpresa(new object[] { args[4] });
				var proveedor = args[5];
				var lineas = new List<string>();
				string linea;
				while ((linea = Console.ReadLine()) != null)
				{
					lineas.Add(linea);
				}
				object owner = null;
				int cuantos;
				com.AS_ApplyUpdates(proveedor, Encoding.UTF8.GetBytes(string.Join("\n", lineas)), 0, out cuantos, ref owner);
				// DBNull.Value sets no filter, so every record of the provider comes back.
				object parametros = DBNull.Value;
				// Count -1 asks for all records; cuantos now holds the records read, not the
				// update errors.
				var registros = com.AS_GetRecords(proveedor, -1, out cuantos, 0, null, ref parametros, ref owner);
				Console.WriteLine("Registros: " + cuantos);
				Console.WriteLine(Encoding.UTF8.GetString((byte[]) registros));
				Console.WriteLine("Proveedores: " + Encoding.UTF8.GetString((byte[]) com.AS_GetProviderNames()).Replace("\n", ", "));
				Console.WriteLine("Fecha del servidor: " + com.BuscarFechaServidor());
				object filas;
				com.EjecutarSQL(new object[] { "SELECT * FROM " + proveedor }, out filas, out error);
				Console.WriteLine("SELECT * FROM " + proveedor + ":");
				foreach (var fila in (object[]) filas)
				{
					Console.WriteLine(fila);
				}
				return 0;
			}
			catch (COMException ex)
			{
				// Server faults arrive here as COMException carrying the server's message.
				Console.WriteLine(ex.Message);
				return 1;
			}
			finally
			{
				// Runs on every path, including a refused login.
				com.Dispose();
			}
		}
	}
}
