/*
 * Exposes a COM object that forwards each call to a remote service channel, casting the untyped
 * COM inputs to object arrays and copying the channel's results into out parameters. Set_Appserver
 * has to run first: it saves the host and port and builds the channel, and ProgramLogin then saves
 * the login payload. With those saved values, InicializaServer can rebuild the channel and log in
 * again when a CommunicationException hits one of the few methods that then retry their call once.
 * ProgramLogin returns 1 with the error text on connection failures, and the other handlers
 * rethrow what they catch as COMException, built from the fault message, the type name plus the
 * message, or the type name plus the fixed inactivity text.
 */
namespace KNmIelipBD
{
    using System;
    using System.Runtime.InteropServices;
    using Midas;
    using System.ServiceModel;

    /// <summary>
    /// The fixed class GUID and ProgID register the object with COM; AutoDual exposes a class
    /// interface whose layout follows the public members, so adding or reordering members changes
    /// what early-bound clients see.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual), Guid("C12CB836-F389-47F2-BFB6-4AE375D3E8B0"), ProgId("KNmIelipBD.KNmIelip")]
    public class KNmIelip: IKNmIelip, IAppServer, IDisposable
    {
        
        
        /// <summary>
        /// Appended after the exception type name for timeouts and for connection failures that are
        /// not retried, telling the user to log in again.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";


        /// <summary>
        /// Service channel; null until Set_Appserver runs, and replaced on each later call to it,
        /// including the rebuilds done by InicializaServer.
        /// </summary>
        ServiceReference.IAppServerContract com;
        /// <summary>
        /// Last login payload, kept so InicializaServer can repeat the login after the channel is
        /// rebuilt.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// Receive the output and error text of logins repeated by InicializaServer; the error text
        /// becomes the COMException message when such a login fails.
        /// </summary>
        object g_data_out;
        String g_Txterror;
        /// <summary>
        /// Host and port saved by Set_Appserver so the channel can be rebuilt with the same values.
        /// </summary>
        String g_host;
        String g_port;

        /// <summary>
        /// Leaves the channel null; a service call made before Set_Appserver dereferences null, and
        /// in every method except ProgramLogin the NullReferenceException reaches the caller as a
        /// COMException whose text starts with System.NullReferenceException.
        /// </summary>
        public KNmIelip()
        {
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object result;
            try
            {
                result = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                // A null result is replaced with DBNull.Value, which COM interop hands to the
                // caller as a null variant rather than an empty one.
                if (result == null)
                {

                    return DBNull.Value;
                }
                return result;

            }
            catch (FaultException ex)
            {
                // FaultException derives from CommunicationException, so it has to be caught
                // first; service faults are not retried and pass on only their message.
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Rebuilds the channel and logs in again with the saved payload; a failed login
                // throws a COMException here and no repeat is made. An exception from the repeated
                // call below is not caught by the sibling handlers, so it reaches the caller
                // unconverted.
                this.InicializaServer();
                result = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                {
                    return DBNull.Value;
                }
                return result;

            }
            catch (TimeoutException ex)
            {
                // A timeout is not retried: the server may already have applied the delta.
                throw new COMException(ex.GetType().FullName + this.Message);

            }
            catch (Exception ex)
            {
                // The type name is joined to the message with no separator, for example
                // "System.NullReferenceException" followed directly by the message text.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Converts CommandText and Params to the forms the channel contract needs, a non-null
        /// string and an object array, then calls the service; this is the only method that also
        /// reconnects and repeats after a timeout.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            object result;
            if (CommandText == null) CommandText = "";            
            // Worked cases: DBNull becomes "", which the else branch below wraps as { "" }; null
            // Params is not an array either and is sent as { null }; an object[] is passed through
            // as it is.
            if (Params is DBNull) Params = "";
            
            object[] tempParm;
            
            if (Params is object[] && !(Params is DBNull))
            {
                tempParm = (object[])Params;
            }
            else
            {
                tempParm = new Object[1];
                tempParm[0] = Params;
            }
            
            try
            {
                result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref tempParm, ref OwnerData);
                // The caller's Params is reset to an empty string after the call, so any array the
                // service hands back through tempParm is not returned to the caller.
                Params = "";
                return result;

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref tempParm, ref OwnerData);
                Params = "";
                return result;

            }
            
            catch (TimeoutException)
            {
                // A timeout is handled like a dropped connection: reconnect, log in again and
                // repeat once, so the same read is sent to the service a second time.
                this.InicializaServer();
                result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref tempParm, ref OwnerData);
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
            
            // Declared before the try so the connection-loss handler can resend the same converted
            // array.
            object[] temp = null;
            try
            {
                // DBNull becomes the one-element array { "" }; any other value is cast to
                // object[], so a non-array such as a string throws InvalidCastException and comes
                // out of the catch-all handler. Null passes the cast and is sent as null.
                if (!(Data is DBNull)) 
                {
                    temp = (object[])Data;
                }
                else
                {
                    temp = new Object[1];
                    temp[0] = "";
                }

                return this.com.AS_DataRequest(ProviderName, temp);

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);

            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_DataRequest(ProviderName, temp);

            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + this.Message);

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
                return this.com.AS_GetProviderNames();

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);

            }
            catch (CommunicationException)
            {
                // Reconnects and repeats once, as AS_ApplyUpdates does; timeouts below are
                // reported, not repeated.
                this.InicializaServer();
                return this.com.AS_GetProviderNames();

            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + this.Message);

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
                // OwnerData travels by ref, so the value from the service replaces the caller's on
                // success.
                return this.com.AS_GetParams(ProviderName, ref OwnerData);

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);

            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_GetParams(ProviderName, ref OwnerData);

            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + this.Message);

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
                // Row is forwarded untouched; there is no DBNull or array conversion here as in
                // AS_DataRequest.
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);

            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);

            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + this.Message);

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
                // Params and OwnerData go to the service unconverted and by ref, so values the
                // service assigns come back to the caller.
                this.com.AS_Execute(ProviderName, CommandText, ref Params, ref  OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);

            }
            catch (CommunicationException e)
            {
                // Connection failures are not retried here; the caller gets only the exception
                // message, without the type name or the inactivity text.
                throw new COMException(e.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// This rebuilds the channel, then repeats the last login with the saved payload. A login
        /// result of 1 counts as failure and throws its error text. It depends on
        /// Set_Appserver and ProgramLogin having run at least once.
        /// </summary>
        private void InicializaServer()
        {
            // Reuses the saved host and port, so the new channel targets the same server as the
            // failed one.
            this.Set_Appserver(this.g_host, this.g_port);
            if (this.ProgramLogin(this.g_data_in, out this.g_data_out, out this.g_Txterror)== 1)
            {
                throw new COMException(this.g_Txterror);
            }
        }

        /// <summary>
        /// This replaces the channel, aborting the previous one so that its connection is released.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            // Saved before the channel is built, so InicializaServer can use these values later
            // even if building this channel throws.
            this.g_host = valueA;
            this.g_port = valueB;
            if (com != null)
            {
                ((IClientChannel)(this.com)).Abort();
            }
            // Only the wrapper's Channel is kept. Nothing here is caught, so an exception while
            // building it reaches the caller unconverted, and com still refers to the channel that
            // was just aborted.
            com = new KactusDiscovery.ServiceWrapper<ServiceReference.IAppServerContract>(valueA, valueB).Channel;
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            int result;
            try
            {
                // The payload is saved before the cast, so InicializaServer replays exactly what
                // the caller passed, including a value that then fails the cast.
                this.g_data_in = p_data_in;
                // A non-array input throws InvalidCastException, which the catch-all turns into a
                // COMException carrying the message only; null passes the cast and is sent as
                // null.
                object[] temp = (object[])p_data_in;
                object[] tempOut;
                result = this.com.ProgramLogin(temp, out tempOut, out p_txtError);
                p_data_out= tempOut;
                return result;
            }
            catch(FaultException ex)
            {
                throw new COMException(ex.Message);

            }
            catch (CommunicationException e)
            {
                // Connection failures and timeouts are returned as a failed login, 1 with the
                // message, not thrown. InicializaServer therefore throws the message.
                p_data_out = 0;
                p_txtError = e.Message;
                return 1;

            }
            catch (TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 1;

            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] temp;
            // DBNull becomes { "" }; this conversion runs outside the try, so a non-array input
            // raises InvalidCastException to the caller directly rather than as a COMException.
            if (!(pDataIN is DBNull))
            {
                temp = (object[])pDataIN;
            }
            else
            {
                temp = new Object[1];
                temp[0] = "";
            }
            try
            {
                object[] tempOut;
                int result = com.Generic(temp, out tempOut);
                pDataOUT = tempOut;
                return result;

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);

            }
            catch (CommunicationException e)
            {
                // No reconnect here: a dropped connection is reported as the actual exception
                // type's full name followed directly by the inactivity text.
                throw new COMException(e.GetType().FullName + this.Message);

            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + this.Message);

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
                return this.com.BuscarFechaServidor();

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);

            }
            catch (CommunicationException e)
            {
                // From here on, the methods put two spaces between the type name and the text, and
                // EjecutarSQL is the only one of them that reconnects on connection loss.
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);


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
                 // The method returns nothing, so success shows only as the absence of an
                 // exception.
                 this.com.ActualizarSalidas(pStCodProg);

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);

            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);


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
                // Only pArrPrograma is cast; the three strings go through unchanged, and a program
                // list that is not an array shows up as a COMException carrying
                // System.InvalidCastException.
                object[] temp = (object[])pArrPrograma;
                object[] tempOut;
                this.com.BuscarPathProgramaArreglo(temp, pStParams,  pStTipUsua,  pStCodUsua, out tempOut);
                pDataOUT = tempOut;

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);

            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);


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
                // DBNull is not mapped to { "" } here as it is in Generic, so DBNull or any
                // non-array fails the cast and comes out of the catch-all handler.
                object[] temp = (object[])pDataIN;
                return com.GenerarRMT(temp);

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);

            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);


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
                // Same cast rule as GenerarRMT: DBNull or any non-array is reported as a
                // COMException carrying System.InvalidCastException.
                object[] temp = (object[])pDataIN;
                 this.com.AsignaEmpresa(temp);

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);


            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }


        }

        /// <summary>
        /// The connection-loss handler recasts the input and repeats the call once, after
        /// InicializaServer has run.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] temp, tempOut;
            int result;

            try
            {                
                temp = (object[])pDataIN;                
                result = this.com.EjecutarSQL(temp, out tempOut, out pStError);
                pDataOUT = tempOut;
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // If the repeated login fails, its COMException propagates from here and the
                // statement is not sent again.
                this.InicializaServer();
                
                temp = (object[])pDataIN;                
                // Exceptions from this repeat, including another CommunicationException or a
                // timeout, escape unconverted because sibling catch blocks do not cover code
                // inside a handler.
                result = com.EjecutarSQL(temp, out tempOut, out pStError);
                pDataOUT = tempOut;
                return result;

            }
            catch (TimeoutException e)
            {
                // A timeout is not retried: the server may already have run the statement.
                throw new COMException(e.GetType().FullName + "  " + this.Message);

            }
            catch (Exception ex)
            {
                 
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int procesar(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                // procesar, progreso, procesaCasino and ProcesarCxP share one shape: cast the
                // input, call the service operation of the same name, and hand back its output
                // array, int result and error text.
                object[] temp = (object[])pDataIn;
                object[] tempOut;
                int result = com.procesar(temp, out tempOut, out pStError);
                pDataOut = tempOut;
                return result;

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);


            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }

        public int progreso(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] temp = (object[])pDataIn;
                object[] tempOut;
                // pDataOut is set only after the service call returns; every failure path throws,
                // so a caller never receives partial output.
                int result = com.progreso(temp, out tempOut, out pStError);
                pDataOut = tempOut;
                return result;

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);


            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int procesaCasino(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] temp = (object[])pDataIn;
                object[] tempOut;
                int result = com.procesaCasino(temp, out tempOut, out pStError);
                pDataOut = tempOut;
                return result;

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException e)
            {
                // A dropped connection here is not retried; com is left as it was until
                // Set_Appserver is called again.
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);


            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int ProcesarCxP(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] temp = (object[])pDataIn;
                object[] tempOut;
                int result = com.ProcesarCxP(temp, out tempOut, out pStError);
                pDataOut = tempOut;
                return result;

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);


            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        
          
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        public void Dispose()
        {
            if (com != null)
            {                
                // A faulted channel is aborted because Close on a faulted channel throws; a
                // healthy one is closed gracefully. com is not set to null, so a later service
                // call still goes through the closed channel.
                if (((ICommunicationObject)this.com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)(this.com)).Abort();
                }
                else
                {
                    ((IClientChannel)(this.com)).Close();
                }

            }
        }
    }
}
