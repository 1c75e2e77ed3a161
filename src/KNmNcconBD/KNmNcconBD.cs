/*
 * Exposes a WCF service to COM clients: KNmNccon implements the Midas IAppServer calls and the
 * IKNmNccon methods by forwarding each one to an IKNmNcconWCF channel held in com, and turns
 * service errors into COMException. Set_Appserver must run first, because it builds the channel
 * and stores host and port. ProgramLogin then records its input in g_data_in. With those three
 * fields, InicializaServer can rebuild the channel and log in again, which several methods do
 * after a CommunicationException or TimeoutException before retrying the call once. Arguments
 * arrive as untyped COM objects and are converted to object[] for the contract.
 */
using System;
using System.Runtime.InteropServices;
using KNmNcconBD.ServiceReference;
using System.ServiceModel;
using Midas;
using KactusDiscovery;
namespace KNmNcconBD
{
    /// <summary>
    /// COM-facing contract implemented by KNmNccon. The fixed GUID is the interface identity COM
    /// clients bind to, and the member order sets the dual interface's slot layout, so changing
    /// either breaks existing callers.
    /// </summary>
    [Guid("99B03DD8-4ACF-4462-8866-2B7243789273"), ComVisible(true)]
    public interface IKNmNccon
    {
        void Set_Appserver(string host, string port);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out Object pDataOUT);    //Ejecuta un metodo
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT);
        Int32 GenerarRMT(object pDataIN);
        void AsignaEmpresa(Object pDataIN);
        Int32 EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError);
        Object AsignarDatosInc(object pDataIn, out object pDataOut);
        Object AbrirQryNmNccon(object pDataIn, out object pDataOut);
    }

    /// <summary>
    /// AutoDual generates a class interface from the public members, and the ProgId is the name
    /// clients use to create the object. IDisposable lets the holder close or abort the channel.
    /// </summary>
    [Guid("3A7CA7DF-ABD3-4EC5-B020-AC5FBF708C93"), ClassInterface(ClassInterfaceType.AutoDual), ProgId("KNmNcconBD.KNmNccon"), ComVisible(true)]
    public class KNmNccon : IAppServer, KNmNcconBD.IKNmNccon, IDisposable
    {
        /// <summary>
        /// Client channel for every forwarded call. It is null until Set_Appserver runs and is
        /// replaced each time Set_Appserver runs, including from InicializaServer.
        /// </summary>
        private IKNmNcconWCF com;
        /// <summary>
        /// Login input from the last ProgramLogin call, replayed by InicializaServer when a method
        /// reconnects.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// g_data_out only receives the replayed login's output. g_Txterror supplies the text of
        /// the exception thrown when that login returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Appended after the exception type name when a timeout, or in some methods a
        /// communication failure, is reported instead of retried.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Endpoint given to Set_Appserver, kept so InicializaServer can build a new channel to the
        /// same place.
        /// </summary>
        private string g_host;
        private string g_port;

        /// <summary>
        /// Rebuilds the channel from g_host and g_port and logs in again with g_data_in. A login
        /// result of 1 becomes a COMException carrying the service's error text. If the login
        /// itself hits a communication or timeout failure, ProgramLogin returns 0, so nothing is
        /// thrown here and the caller's retry runs on the new channel.
        /// </summary>
        private void InicializaServer()
        {
            this.Set_Appserver(g_host, g_port);
            if( this.ProgramLogin(this.g_data_in, out this.g_data_out, out this.g_Txterror) == 1)
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
        }

        /// <summary>
        /// Forwards the update delta. On a CommunicationException or TimeoutException it reconnects
        /// through InicializaServer and repeats the call once, and an exception from that retry
        /// leaves the catch block unconverted. FaultException is caught first because it derives
        /// from CommunicationException, so server-reported faults become a COMException without a
        /// reconnect.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object resultado = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value so the COM client gets a Null variant
                // instead of an empty one.
                return resultado == null ? System.DBNull.Value : resultado;

                
            }
            catch (FaultException e) { throw new System.Runtime.InteropServices.COMException(e.Message); }
            catch (CommunicationException e)
            {
                InicializaServer();
                object resultado = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return resultado == null ? System.DBNull.Value : resultado;
            }
            catch (TimeoutException e)
            {
                InicializaServer();

                object resultado = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return resultado == null ? System.DBNull.Value : resultado;
            }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message); }
        }

        /// <summary>
        /// Normalises COM arguments before calling the service: a null CommandText becomes an empty
        /// string, and Params reaches the contract as object[]. Communication and timeout failures
        /// reconnect and retry once, as in AS_ApplyUpdates.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
                CommandText = "";

            // DBNull becomes an empty string here, and the next step wraps it, so the service
            // receives a one-element array holding an empty string.
            if (Params is System.DBNull)
                Params = "";

            object[] arpParams;
            // An array from the client is passed through as is, and any other single value is
            // wrapped; for example, Params = 5 gives arpParams = { 5 }.
            if (Params is System.Object[] && Params is DBNull == false)
                arpParams = (object[])Params;
            else
            {
                arpParams = new System.Object[1];
                arpParams[0] = Params;
            }

            try
            {

                object resultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref  arpParams, ref OwnerData);
                // After a successful call the caller's Params comes back as an empty string, so
                // values the service writes into arpParams are not handed back.
                Params = "";
                return resultado;
            }
            catch (FaultException e) { throw new System.Runtime.InteropServices.COMException(e.Message); }
            catch (CommunicationException e)
            {
                InicializaServer();
                object resultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref  arpParams, ref OwnerData); Params = "";
                return resultado;
            }
            catch (TimeoutException e)
            {
                InicializaServer();
                object resultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref  arpParams, ref OwnerData); Params = "";
                return resultado;
            }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message); }
        }

        /// <summary>
        /// Sends Data as object[]: DBNull becomes a one-element array holding an empty string, and
        /// anything else must already be an array. The cast runs before the try, so a non-array
        /// argument raises InvalidCastException to the caller without conversion to COMException. A
        /// communication failure reconnects and retries once, while a timeout is reported with the
        /// Message text.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] arpData;
            if (Data is System.DBNull)
            {
                arpData = new System.Object[1];
                arpData[0] = "";

            }
            else
            { arpData = (object[])Data; }

            try
            { return com.AS_DataRequest(ProviderName, arpData); }
            catch (FaultException e) { throw new System.Runtime.InteropServices.COMException(e.Message); }
            catch (CommunicationException e)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, arpData);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message); }
        }

        /// <summary>
        /// Asks the service for its provider names. A communication failure reconnects and retries
        /// once, while a timeout is reported with the Message text and not retried.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try { return com.AS_GetProviderNames(); }
            catch (FaultException e) { throw new System.Runtime.InteropServices.COMException(e.Message); }
            catch (CommunicationException e)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message); }
        }

        /// <summary>
        /// Same error handling as AS_GetProviderNames: reconnect and retry once on a communication
        /// failure, and report timeouts with the Message text.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException e) { throw new System.Runtime.InteropServices.COMException(e.Message); }
            catch (CommunicationException e)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message); }
        }

        /// <summary>
        /// Forwards the row request unchanged. Only a CommunicationException leads to a reconnect
        /// and a single retry; timeouts surface as COMException with the Message text.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            { return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData); }
            catch (FaultException e) { throw new System.Runtime.InteropServices.COMException(e.Message); }
            catch (CommunicationException e)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException e)
            {
               throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message); }
        }

        /// <summary>
        /// Executes a provider command without any retry. A communication failure is reported with
        /// its own message, and a timeout with the type name and the Message text.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException e) { throw new System.Runtime.InteropServices.COMException(e.Message); }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message); }
        }

        /// <summary>
        /// Logs in on the current channel and stores p_data_in first, so a later InicializaServer
        /// replays this input even if this call fails. The cast to object[] is inside the try, so a
        /// non-array argument becomes a COMException through the last catch, without the type name.
        /// Communication and timeout failures are not thrown: the method returns 0, sets p_data_out
        /// to the boxed integer 0 and puts the exception message in p_txtError.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
            g_data_in = p_data_in;
                object[] new_p_data_out;
                int result = com.ProgramLogin((object[])p_data_in, out new_p_data_out, out p_txtError);
                p_data_out = new_p_data_out;
                return result;
            }
            catch (FaultException e) { throw new System.Runtime.InteropServices.COMException(e.Message); }
            catch (CommunicationException e) { p_data_out = 0; p_txtError = e.Message; return 0; }
            catch (TimeoutException e) { p_data_out = 0; p_txtError = e.Message; return 0; }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.Message); }
        }

        /// <summary>
        /// Runs the service's Generic operation. DBNull input becomes a one-element array holding
        /// an empty string, other input must be an object[], and that cast happens before the try.
        /// No retry is attempted: communication and timeout failures both become COMException with
        /// the type name followed by the Message text.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] datain;
            if (pDataIN is System.DBNull)
            {
                datain = new System.Object[1];
                datain[0] = "";
            }
            else
                datain = (object[])pDataIN;
            try
            {
                object[] resultado;
                int resultadoI = com.Generic(datain, out resultado);
                pDataOUT = resultado;
                return resultadoI;
            }
            catch (FaultException e) { throw new System.Runtime.InteropServices.COMException(e.Message); }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message); }
        }

        #region BuscarFechaServidor
           
            /// <summary>
            /// Returns the date and time reported by the service, without retry. Its error texts
            /// put two spaces between the exception type name and the message, as in the methods
            /// that follow.
            /// </summary>
            public DateTime BuscarFechaServidor()
            {
                try
                {
                    return  com.BuscarFechaServidor();
                    
                }
                catch (FaultException e) { throw new System.Runtime.InteropServices.COMException(e.Message); }
                catch (CommunicationException e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message); }
                catch (TimeoutException e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message); }
                catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message); }
            }
        #endregion

        /// <summary>
        /// Forwards the program code without retry, converting errors the same way as
        /// BuscarFechaServidor.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg){
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException e) { throw new System.Runtime.InteropServices.COMException(e.Message); }
            catch (CommunicationException e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message); }
            catch (TimeoutException e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message); }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message); }
        }


        /// <summary>
        /// Converts pArrPrograma to object[] inside the try, so a non-array argument is reported as
        /// a COMException naming System.InvalidCastException. The service's output array is
        /// returned through pDataOUT.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT) {
            try
            {

                object[] ArrProg = (object[])pArrPrograma;
                object[] pDatOut;
                com.BuscarPathProgramaArreglo(ArrProg, pStParams, pStTipUsua, pStCodUsua, out pDatOut);
                pDataOUT = pDatOut;
            }
            catch (FaultException e) { throw new System.Runtime.InteropServices.COMException(e.Message); }
            catch (CommunicationException e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message); }
            catch (TimeoutException e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message); }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message); }
        }

        /// <summary>
        /// Casts pDataIN to object[] and returns the service's integer result. Failures are
        /// converted without any reconnect.
        /// </summary>
        public Int32 GenerarRMT(object pDataIN) {
            try
            {
                Object[] dataIN = (object[])pDataIN;
                int resultado = com.GenerarRMT(dataIN);
                return resultado;

            }
            catch (FaultException e) { throw new System.Runtime.InteropServices.COMException(e.Message); }
            catch (CommunicationException e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message); }
            catch (TimeoutException e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message); }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message); }
        }

        /// <summary>
        /// Sends pDataIN as object[] and returns nothing. Failures are converted as in
        /// BuscarFechaServidor and never retried.
        /// </summary>
        public void AsignaEmpresa(Object pDataIN) {
            try
            {
                Object[] dataIN = (object[])pDataIN;
                 com.AsignaEmpresa(dataIN);
            }
            catch (FaultException e) { throw new System.Runtime.InteropServices.COMException(e.Message); }
            catch (CommunicationException e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message); }
            catch (TimeoutException e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message); }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message); }
        }

        /// <summary>
        /// Returns the service's integer result, output array and error text. Communication and
        /// timeout failures reconnect through InicializaServer and repeat the call once. The retry
        /// casts pDataIN again because the first cast's variable is scoped to the try block.
        /// </summary>
        public Int32 EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError) {
            try
            {
                Object[] dataIN = (object[])pDataIN;
                Object[] pDatOut;
                int resultado = com.EjecutarSQL(dataIN, out pDatOut, out pStError);
                pDataOUT = pDatOut;                 
                return resultado;                
            }
            catch (FaultException e) { throw new System.Runtime.InteropServices.COMException(e.Message); }
            catch (CommunicationException e)
            {
                InicializaServer();
                object[] dataIN = (object[])pDataIN;
                Object[] pDatOut;
                int resultado = com.EjecutarSQL(dataIN, out pDatOut, out pStError);
                pDataOUT = pDatOut;
                return resultado; 
            }
            catch (TimeoutException e)
            {
                InicializaServer();
                Object[] dataIN = (object[])pDataIN;
                Object[] pDatOut;
                int resultado = com.EjecutarSQL(dataIN, out pDatOut, out pStError);
                pDataOUT = pDatOut;
                return resultado; 
            }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message); }
        }

        /// <summary>
        /// Converts pDataIn to object[] and returns the service's result object along with its
        /// output array through pDataOut. There is no retry.
        /// </summary>
        public Object AsignarDatosInc(object pDataIn, out object pDataOut) {
            try
            {
                object[] pDatIn;
                pDatIn = (object[])pDataIn;
                Object[] pDatOut;
                Object Resultado = com.AsignarDatosInc(pDatIn, out pDatOut);
                pDataOut = pDatOut;
                return Resultado;
            }
            catch (FaultException e) { throw new System.Runtime.InteropServices.COMException(e.Message); }
            catch (CommunicationException e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message); }
            catch (TimeoutException e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message); }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message); }
        }

        
        /// <summary>
        /// Same pattern as AsignarDatosInc, applied to the AbrirQryNmNccon operation: cast inside
        /// the try, result and output array passed back, and failures converted without retry.
        /// </summary>
        public Object AbrirQryNmNccon(object pDataIn,out object pDataOut) {
            try
            {
                object[] pDatIn;
                pDatIn = (object[])pDataIn;
                Object[] pDatOut;
                Object Resultado = com.AbrirQryNmNccon(pDatIn, out pDatOut);
                pDataOut = pDatOut;
                return Resultado;
            }
            catch (FaultException e) { throw new System.Runtime.InteropServices.COMException(e.Message); }
            catch (CommunicationException e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message); }
            catch (TimeoutException e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message); }
            catch (Exception e) { throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message); }
        }

        /// <summary>
        /// Records the endpoint and replaces com with the Channel of a new ServiceWrapper for it.
        /// No login happens here, and because IKNmNcconWCF requires a session, each new channel
        /// starts a fresh one; InicializaServer therefore calls ProgramLogin right after this.
        /// </summary>
        public void Set_Appserver(string host, string port) {
            g_host = host;
            g_port = port;
            com = new ServiceWrapper<IKNmNcconWCF>(host, port).Channel;
        }


        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }  
    
    /// <summary>
    /// Closes the channel if one was created, and aborts it instead when it is faulted, because
    /// Close on a faulted WCF channel throws. The cast assumes com is a WCF client proxy that
    /// implements IClientChannel.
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
