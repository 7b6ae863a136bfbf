/*
 * Declares the COM-visible contract, under a fixed interface GUID, through which COM clients
 * choose the application server and then call the login and other service operations. Arrays are
 * passed as plain object so that COM VARIANTs can carry them.
 */
using System;
using System.Runtime.InteropServices;
namespace KNmRcpspBD
{
	[ComVisible(true)]
	[Guid("AC3EBB40-1D3B-40E8-BED1-CE21B38D29D2")]
	public interface IRemoteDataGateway
	{
		void Set_Appserver(string servidor, string puerto);
		int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);

    }
} 
