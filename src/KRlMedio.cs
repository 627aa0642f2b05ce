/*
 * Exposes a COM-creatable object that forwards each call over a WCF session channel to the
 * IKRlMedioWCF contract. It converts COM values such as DBNull and untyped arrays into the
 * object[] arguments the contract expects, and turns WCF failures into COMException. Set_Appserver
 * must run first to create the channel. ProgramLogin records its input so that InicializaServer
 * can later rebuild the channel and log in again. The AS_GetRecords, AS_ApplyUpdates,
 * AS_DataRequest, AS_GetProviderNames, AS_GetParams, AS_RowRequest and EjecutarSQL methods use
 * that reconnect for a single retry after a communication failure. The other methods only report
 * the failure.
 */
using System;
using System.Runtime.InteropServices;
using KactusDiscovery;

namespace KRlMedioBD
{
    /// <summary>
    /// AutoDual gives COM clients a dual class interface, so they can bind early to every public
    /// member, including the Midas.IAppServer methods, or late through IDispatch. Clients create
    /// the object by its ProgId.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("EF60E0AE-8838-4084-AB42-EEC1A182A395")]
    [ProgId("KRlMedioBD.KRlMedio")]
    public class KRlMedio : IKRlMedio, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Text appended to an exception's type name when a timeout, or in some methods a
        /// communication failure, is reported. The AS_ methods join the two with no separator; the
        /// later methods put two spaces between them.
        /// </summary>
        String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Channel to the session-based contract, created by Set_Appserver and replaced on each
        /// reconnect. Until it is set, calls through it throw NullReferenceException, which each
        /// method's last catch turns into a COMException.
        /// </summary>
        ServiceReference.IKRlMedioWCF com;

        public KRlMedio()
        {
        }


        /// <summary>
        /// Login input kept by ProgramLogin so InicializaServer can replay it. Every ProgramLogin
        /// call overwrites it, even one whose cast or call then fails.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// Outputs of the replayed login land here and in g_Txterror, not in any caller's
        /// variables.
        /// </summary>
        object g_data_out;
        string g_Txterror;
        string g_host;
        string g_port;

        /// <summary>
        /// Rebuilds the channel from the last host and port and replays the last login input. It
        /// needs Set_Appserver and ProgramLogin to have run at least once on this instance.
        /// </summary>
        private void InicializaServer()
        {
            // Set_Appserver aborts the failed channel and opens a new one. Because the contract
            // requires a session, the new channel carries none of the earlier login, which is why
            // the stored input is sent again.
            Set_Appserver(g_host, g_port);

            // Only a return of 1 becomes a COMException with the server's error text, and then no
            // retry follows. Any other value lets the caller's retry proceed.
            if ((ProgramLogin(g_data_in, out g_data_out, out g_Txterror)) == 1)
                throw new COMException(g_Txterror);
        }

        /// <summary>
        /// Stores the host and port so InicializaServer can rebuild the channel after a connection
        /// loss. Any previous channel is aborted before it is replaced.
        /// </summary>
        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port;
            // The abort happens before the new wrapper is built, so if building it throws, com
            // still refers to the aborted channel.
            if (com != null)
                ((System.ServiceModel.IClientChannel)com).Abort();
            com =
                new ServiceWrapper<ServiceReference.IKRlMedioWCF>(host, port)
                    .Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// A communication failure triggers one reconnect and one retry. An exception thrown by the
        /// retry leaves the method as it is, without being wrapped in a COMException. A timeout is
        /// reported with the inactivity message: the update may have reached the server.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result goes back to COM as DBNull.Value, which a COM client sees as a
                // Null variant rather than an Empty one.
                return (result == null) ? DBNull.Value : result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // Server faults pass on only their message, without the type name that the other
                // branches prepend.
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // If the replayed login returns 1, its COMException replaces the communication
                // error, and the update is not sent again.
                InicializaServer();
                object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (result == null) ? DBNull.Value : result;
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                // Covers everything else, including a NullReferenceException when com was never
                // set. The text is the type's full name followed directly by its message.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }
        /// <summary>
        /// Retries once after a communication failure or a timeout.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // Null CommandText is sent as an empty string. DBNull Params becomes an empty string,
            // which the next test wraps, so par becomes [""].
            if (CommandText == null) CommandText = "";
            if (Params is System.DBNull) Params = "";
            object[] par;
            // An object[] Params is passed through unchanged. Any other value, including null, is
            // wrapped in a one-element array; for example, Params = 5 gives par = [5].
            if ((Params is object[] && !(Params is System.DBNull)))
                par = (object[])Params;
            else
            {
                par = new object[1];
                par[0] = (Params);
            }
 
            try
            {
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref par, ref OwnerData);
                // par, not Params, goes to the service and receives any changes it makes by
                // reference. The caller's Params comes back as an empty string.
                Params = "";
                return result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // The retry runs inside the catch block, so its exceptions, including a second
                // communication failure, leave the method without being wrapped.
                InicializaServer();
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref par, ref OwnerData);
                Params = "";
                return result;
            }
            catch (System.TimeoutException)
            {
                // A timeout takes the same path: it replaces the channel and replays the login,
                // then sends the same par and OwnerData again.
                InicializaServer();
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref par, ref OwnerData);
                Params = "";
                return result;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }      
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] par;
            // This cast sits outside the try, so a Data value that is not an array throws
            // InvalidCastException with no COMException wrapping. A null Data passes as a null
            // array, and DBNull becomes [""].
            if (!(Data is System.DBNull))
                par = (object[])Data;
            else
            {
                par = new object[1];
                par[0] = ("");
            }
            try
            {
                return com.AS_DataRequest(ProviderName, par);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Sends par once more after the reconnect; a failure in that retry is not wrapped.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, par);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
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
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Same single reconnect and retry as the other AS_ reads, with no arguments to
                // carry over.
                InicializaServer();
                    return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                // OwnerData goes by reference again, so after a successful retry it holds what the
                // second call returned.
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }       
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
           try
            {
                // Row is sent exactly as received, with none of the DBNull or array conversion
                // that AS_DataRequest applies to Data.
                return com.AS_RowRequest(ProviderName,Row,RequestType, ref  OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // AS_Execute does not reconnect. The channel stays as it is until Set_Appserver
                // runs again, and the caller gets only the WCF message.
                throw new COMException(ex.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }


        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the cast, so InicializaServer replays exactly this input. A
                // non-array input is still stored, and its cast failure ends in a COMException
                // carrying only the message.
                g_data_in = p_data_in;
                object[] _datos = (object[])p_data_in;

                object[] _datos_out;
                int result = com.ProgramLogin(_datos, out _datos_out, out p_txtError);
                // The object[] is handed back as a plain object, so the COM client receives it as
                // a variant array.
                p_data_out = _datos_out;

                return result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Communication failures and timeouts are reported by returning 0, with p_data_out
                // set to 0 and the exception message in p_txtError, instead of by throwing.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (System.TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }

        }        
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] _datos;
            // DBNull input is sent as [""]. Any other value must be an object[] or null, because
            // the cast sits outside the try and a wrong type throws InvalidCastException
            // unwrapped.
            if(!(pDataIN is System.DBNull))
                _datos= (object[])pDataIN;
            else
            {
                _datos = new object[1];
                _datos[0] = ("");
            }
            try
            {
                object[] _datos_out;
                int result = com.Generic(_datos,out _datos_out);
                pDataOUT = _datos_out;

                return result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Generic does not reconnect. Communication failures and timeouts both report the
                // inactivity text.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
                
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // No reconnect here: a communication failure is reported with the same inactivity
                // text as a timeout.
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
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
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }       
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                 // The cast is inside the try, so a non-array pArrPrograma is reported as a
                 // COMException naming InvalidCastException. pDataOUT is only assigned when the
                 // call succeeds.
                 object[] arrPrograma = (object[])pArrPrograma;
                object[] _datos;
                com.BuscarPathProgramaArreglo(arrPrograma,  pStParams,  pStTipUsua, pStCodUsua, out _datos);
                pDataOUT = _datos;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // A null pDataIN passes the cast as a null array. The service's integer result is
                // returned unchanged.
                object[] _datos = (object[])pDataIN;
                return com.GenerarRMT(_datos);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // Same argument handling as GenerarRMT, with no result returned.
                object[] _datos = (object[])pDataIN;
                com.AsignaEmpresa(_datos);

            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// Retries once after a communication failure. The retry casts pDataIN again, and its
        /// exceptions leave the method unwrapped. A timeout is reported with the inactivity
        /// message: the statement may have run on the server.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] _datos = (object[])pDataIN;
                object[] _datos_out;
                int result = com.EjecutarSQL(_datos,out _datos_out ,out pStError);
                pDataOUT = _datos_out;

                return result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                // pDataIN is cast again because the first cast's variable is scoped to the try
                // block.
                object[] _datos = (object[])pDataIN;
                object[] _datos_out;
                int result = com.EjecutarSQL(_datos, out _datos_out, out pStError);
                pDataOUT = _datos_out;

                return result;
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }

        /// <summary>
        /// Close on a faulted WCF channel throws, so Abort is used in that state. com stays
        /// assigned either way.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                // Prueba si el canal esta fallando, entonces usamos el metodo
                // ABORT
                if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                    ((System.ServiceModel.IClientChannel)com).Abort();
                else
                    ((System.ServiceModel.IClientChannel)com).Close();
            }
        }
    }
}
