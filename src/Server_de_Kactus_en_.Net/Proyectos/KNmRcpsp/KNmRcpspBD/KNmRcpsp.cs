/*
 * Bridges COM clients to a sessionful WCF service. Each public method forwards its arguments to
 * the channel held in com, converting loose COM objects to object[] and back, and turns most
 * failures into a COMException. Set_Appserver must run first to create the channel, and
 * ProgramLogin should follow it. ProgramLogin's input is stored and replayed when a communication
 * or timeout error makes several methods rebuild the channel and log in again before retrying
 * once. Dispose closes or aborts the channel depending on its state.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmRcpspBD.ServiceReference;
using Midas;
using KactusDiscovery;

namespace KNmRcpspBD
{
	/// <summary>
	/// ClassInterfaceType.AutoDual exposes every public method, including the AS_ provider calls,
	/// on a dual class interface registered under this ProgId, so both early-bound and late-bound
	/// COM clients can reach them.
	/// </summary>
	[ComVisible(true)]
	[Guid("8B5B5479-9A2D-4B14-8895-736170F08296"), ClassInterface(ClassInterfaceType.AutoDual), ProgId("KNmRcpspBD.KNmRcpsp")]
	public class KNmRcpsp:IRemoteDataGateway,IDisposable,IAppServer
	{
		/// <summary>
		/// Returns DBNull.Value instead of null, so the COM caller receives a null VARIANT rather
		/// than an empty one. A service fault passes on only its message. On a communication or
		/// timeout error the channel is rebuilt and the call is made once more, and an exception
		/// thrown by that retry leaves the method without being wrapped.
		/// </summary>
		public object AS_ApplyUpdates(string ProviderName,object Delta,int MaxErrors,out int ErrorCount,ref object OwnerData)
		{
			try
			{
				var result = this.com.AS_ApplyUpdates(ProviderName,Delta,MaxErrors,out ErrorCount,ref OwnerData);
				return (result == null) ? DBNull.Value : result;
			}
			catch(FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch(CommunicationException)
			{
				InicializaServer();
				var result = this.com.AS_ApplyUpdates(ProviderName,Delta,MaxErrors,out ErrorCount,ref OwnerData);
				return (result == null) ? DBNull.Value : result;
			}
			catch(TimeoutException)
			{
				InicializaServer();
				var result = this.com.AS_ApplyUpdates(ProviderName,Delta,MaxErrors,out ErrorCount,ref OwnerData);
				return (result == null) ? DBNull.Value : result;
			}
			catch(System.Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}

		/// <summary>
		/// Normalises the COM inputs before the call. A null CommandText becomes an empty string,
		/// and Params always reaches the service as an object[]. For example, Params = 5 becomes
		/// {5}, DBNull becomes {""}, and an existing array is passed through unchanged.
		/// </summary>
		public object AS_GetRecords(string ProviderName,int Count,out int RecsOut,int Options,string CommandText,ref object Params,ref object OwnerData)
		{
			if(CommandText == null)
			{
				CommandText = "";
			}
			if(Params is DBNull)
			{
				Params = "";
			}
			object[] _Params;
			if(Params is object[] && !(Params is DBNull))
			{
				_Params = (object[]) Params;
			}
			else
			{
				_Params = new object[]{Params};
			}
            try
            {
                var result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _Params, ref OwnerData);
				// Params is reset to an empty string on every successful path, so whatever the
				// service writes back into _Params is not handed to the caller.
				Params = "";
                return result;
			}
            catch (FaultException ex)
            {
				throw new COMException(ex.Message);
			}
            catch (CommunicationException)
            {
				InicializaServer();
                var result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _Params, ref OwnerData);
				Params = "";
                return result;
			}
            catch (TimeoutException)
            {
				InicializaServer();
                var result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _Params, ref OwnerData);
				Params = "";
                return result;
			}
            catch (System.Exception ex)
            {
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
			
		}

		/// <summary>
		/// Any Data other than DBNull must already be an object[]. The cast runs before the try
		/// block, so a mismatch surfaces as an InvalidCastException rather than as a COMException.
		/// </summary>
		public object AS_DataRequest(string ProviderName,object Data)
		{
			object[] _Data;
			if(!(Data is DBNull))
			{
				_Data = (object[]) Data;
			}
			else
			{
				_Data = new object[]{""};
			}
			try
			{
				return com.AS_DataRequest(ProviderName, _Data);
			}
			catch(FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch(CommunicationException)
			{
				InicializaServer();
				return com.AS_DataRequest(ProviderName, _Data);
			}
			catch(TimeoutException ex)
			{
				// Timeouts are not retried here. The caller gets the exception type name joined to
				// the fixed Message text instead of the exception's own message, and
				// AS_GetProviderNames, AS_GetParams and AS_RowRequest follow the same pattern.
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch(System.Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}	
		}

		public object AS_GetProviderNames()
		{
			try
			{
				return com.AS_GetProviderNames();
			}
			catch(FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch(CommunicationException)
			{
				InicializaServer();
				return com.AS_GetProviderNames();
			}
			catch(TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch(System.Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}	
		}

		public object AS_GetParams(string ProviderName,ref object OwnerData)
		{
			try
			{
				return com.AS_GetParams(ProviderName, ref OwnerData);
			}
			catch(FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch(CommunicationException)
			{
				InicializaServer();
				return com.AS_GetParams(ProviderName, ref OwnerData);
			}
			catch(TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch(System.Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
			
		}

		public object AS_RowRequest(string ProviderName,object Row,int RequestType,ref object OwnerData)
		{
			try
			{
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
			catch(FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch(CommunicationException)
			{
				InicializaServer();
				return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
			}
			catch(TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch(System.Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}
		}

		/// <summary>
		/// Unlike the other AS_ methods, a communication error here is reported as a COMException
		/// carrying its message, and no reconnect or retry is made.
		/// </summary>
		public void AS_Execute(string ProviderName,string CommandText,ref object Params,ref object OwnerData)
		{
			try
			{
				com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (TimeoutException ex)
			{
				throw new COMException(ex.GetType().FullName + Message);
			}
			catch (System.Exception ex)
			{
				throw new COMException(ex.GetType().FullName + ex.Message);
			}		
		}

		/// <summary>
		/// Fixed user-facing text, saying that the inactivity time was exceeded and asking the user
		/// to log in again. Several methods show it in place of the exception message for
		/// communication and timeout errors.
		/// </summary>
		private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

		/// <summary>
		/// The raw login input is stored in g_data_in before the call, so InicializaServer can
		/// replay the same login after rebuilding the channel. The input must be an object[].
		/// </summary>
		public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
		{
			try
			{
				object[] _p_data_out;
				g_data_in = p_data_in;
				int result = com.ProgramLogin((object[]) p_data_in, out _p_data_out, out  p_txtError);
				p_data_out = _p_data_out;

				return result;
			}
			catch(FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch(CommunicationException ex)
			{
				// Communication and timeout errors are not thrown. p_data_out is set to the boxed
				// integer 0, the error text goes to p_txtError, and the method returns 0.
				p_data_out = 0;
				p_txtError = ex.Message;
				return 0;
			}
			catch(TimeoutException ex)
			{
				p_data_out = 0;
				p_txtError = ex.Message;
				return 0;
			}
			catch(System.Exception ex)
			{
				throw new COMException(ex.Message);
			}
		}

        /// <summary>
        /// A DBNull input is replaced by a one-element array holding an empty string, and any other
        /// value must be an object[]. Errors are never retried here: communication and timeout
        /// failures report the fixed Message text.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] _pDataIN;

            if(pDataIN is DBNull)
            {
                _pDataIN = new object[]{ "" };
            }
            else
            {
                _pDataIN = (object[]) pDataIN;
            }
            
            try
            {
                object[] _pDataOUT;
                int result = com.Generic(_pDataIN, out _pDataOUT);
                pDataOUT = _pDataOUT;

                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// Errors are wrapped as a COMException made of the exception type, two spaces, and then
        /// either the fixed Message text or the exception's own message. The methods down to
        /// AsignaEmpresa use the same scheme without any retry.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch(FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch(CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch(TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch(System.Exception ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch(FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch(CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch(TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch(System.Exception ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// pArrPrograma must be an object[]. The service's array result is handed back through
        /// pDataOUT as a plain object so COM can carry it.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] _pDataOUT;
                com.BuscarPathProgramaArreglo((object[]) pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out _pDataOUT);
                pDataOUT = _pDataOUT;
            }
            catch(FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch(CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch(TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch(System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return com.GenerarRMT((object[]) pDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((object[]) pDataIN);
            }
            catch(FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch(CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch(TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch(System.Exception ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
         }

        /// <summary>
        /// Like AS_ApplyUpdates and AS_GetRecords, a communication or timeout error rebuilds the
        /// channel, logs in again and repeats the query once, casting pDataIN again for the retry.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] _pDataOUT;
                var result = com.EjecutarSQL((object[])pDataIN, out _pDataOUT, out pStError);
                pDataOUT = _pDataOUT;

                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object[] _pDataOUT;
                var result = com.EjecutarSQL((object[])pDataIN, out _pDataOUT, out pStError);
                pDataOUT = _pDataOUT;

                return result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] _pDataOUT;
                var result = com.EjecutarSQL((object[])pDataIN, out _pDataOUT, out pStError);
                pDataOUT = _pDataOUT;

                return result;
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// WCF channel created by Set_Appserver. It is null until then, so any call made before it
        /// fails with a NullReferenceException, which the general catch wraps in a COMException.
        /// </summary>
        private IKNmRcpspWCF com;
		/// <summary>
		/// Login input, server and port are kept from the last ProgramLogin and Set_Appserver calls
		/// so InicializaServer can rebuild the session. g_data_out and g_Txterror only receive the
		/// outputs of that replayed login.
		/// </summary>
		private object g_data_in;
		private object g_data_out;
		private string g_Txterror;
		private string g_servidor;
		private string g_puerto;
		public KNmRcpsp()
		{

		}
		
		/// <summary>
		/// Rebuilds the channel from the saved server and port, then repeats the saved login on it.
		/// The contract requires a session, and each new WCF channel carries a new session.
		/// </summary>
		private void InicializaServer()
		{
			this.Set_Appserver(this.g_servidor, this.g_puerto);
			// A login result of 1 is treated as failure and raised with the service's error text.
			// If the replayed login itself hits a communication or timeout error, ProgramLogin
			// returns 0 and nothing is raised here, so the caller's retry still runs on the new
			// channel.
			if (this.ProgramLogin(this.g_data_in, out this.g_data_out, out this.g_Txterror) == 1)
			{
				throw new COMException(this.g_Txterror);
			}
		}

		/// <summary>
		/// Saves the endpoint for later reconnects and replaces com with the channel of a new
		/// ServiceWrapper built for that server and port.
		/// </summary>
		public void Set_Appserver(string servidor, string puerto)
		{
			this.g_servidor = servidor;
			this.g_puerto = puerto;
			com = new ServiceWrapper<KNmRcpspBD.ServiceReference.IKNmRcpspWCF>(servidor, puerto).Channel;
		}

		/// <summary>
		/// Closes the channel gracefully, but aborts it when it is faulted, because Close on a
		/// faulted WCF channel throws. The cast to IClientChannel relies on com being a WCF proxy
		/// channel.
		/// </summary>
		public void Dispose()
		{
			if (this.com != null)
			{
				if (((IClientChannel)this.com).State == CommunicationState.Faulted)
				{
					((IClientChannel)this.com).Abort();
				}
				else
				{
					((IClientChannel)this.com).Close();
				}
			}
		}
	}
}
