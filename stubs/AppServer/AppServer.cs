// Stand-in for the app server at the other end of ServiceReference.IAppServerContract. The real
// server is a separate program that is not here; this one answers each operation from what it
// received and from its session, so that KNmIelip's own code runs for real over WCF.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KNmIelipBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class StandInAppServer : IAppServerContract
    {
        string user;
        string company;
        readonly List<string> providers = new List<string>();

        static void Main(string[] args)
        {
            ServiceHost host = Host(int.Parse(args[0]));
            Console.WriteLine("Stand-in app server at net.tcp://localhost:" + args[0] + "/, Enter stops it.");
            Console.ReadLine();
            host.Close();
        }

        /// <summary>
        /// Hosts the service at net.tcp://localhost:{port}/ until the host is closed.
        /// </summary>
        public static ServiceHost Host(int port)
        {
            ServiceHost host = new ServiceHost(typeof(StandInAppServer));
            host.AddServiceEndpoint(typeof(IAppServerContract), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/");
            host.Open();
            return host;
        }

        /// <summary>
        /// Prints the call, and refuses it in a session with no successful login.
        /// </summary>
        void Enter(string operation)
        {
            Console.WriteLine(operation + " " + this.user);
            if (this.user == null)
            {
                throw new FaultException("No hay una sesión iniciada para " + operation);
            }
        }

        void Enter(string operation, string providerName)
        {
            this.Enter(operation);
            if (!this.providers.Contains(providerName))
            {
                this.providers.Add(providerName);
            }
        }

        /// <summary>
        /// The items received, followed by the session's user and company.
        /// </summary>
        object[] Reply(IEnumerable<object> items)
        {
            return items.Concat(new object[] { this.user, this.company }).ToArray();
        }

        string Text(IEnumerable<object> items)
        {
            return string.Join("|", this.Reply(items));
        }

        int Process(string operation, object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            this.Enter(operation);
            pDataOut = this.Reply(pDataIn);
            pStError = "";
            return pDataIn.Length;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            this.Enter("AS_ApplyUpdates", ProviderName);
            ErrorCount = 0;
            OwnerData = Delta;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            this.Enter("AS_GetRecords", ProviderName);
            RecsOut = Params.Length;
            return this.Text(new object[] { ProviderName, CommandText }.Concat(Params));
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            this.Enter("AS_DataRequest", ProviderName);
            return this.Text(new object[] { ProviderName }.Concat(Data));
        }

        public object AS_GetProviderNames()
        {
            this.Enter("AS_GetProviderNames");
            return string.Join(",", this.providers);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            this.Enter("AS_GetParams", ProviderName);
            return this.Text(new object[] { ProviderName, OwnerData });
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            this.Enter("AS_RowRequest", ProviderName);
            return this.Text(new object[] { ProviderName, Row, RequestType });
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            this.Enter("AS_Execute", ProviderName);
            Params = this.Text(new object[] { ProviderName, CommandText, Params });
            OwnerData = this.Text(new object[] { OwnerData });
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string user = pDataIN.Length > 0 ? pDataIN[0] as string : null;
            string password = pDataIN.Length > 1 ? pDataIN[1] as string : null;
            Console.WriteLine("ProgramLogin " + user);
            if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(password))
            {
                pDataOUT = new object[0];
                pStError = "Usuario o clave vacíos";
                return 1;
            }
            this.user = user;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            string pStError;
            return this.Process("Generic", pDataIN, out pDataOUT, out pStError);
        }

        public DateTime BuscarFechaServidor()
        {
            this.Enter("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            this.Enter("ActualizarSalidas");
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            this.Enter("BuscarPathProgramaArreglo");
            pDataOUT = this.Reply(pArrPrograma.Concat(new object[] { pStParams, pStTipUsua, pStCodUsua }));
        }

        public int GenerarRMT(object[] pDataIN)
        {
            this.Enter("GenerarRMT");
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            this.Enter("AsignaEmpresa");
            this.company = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            int result = this.Process("EjecutarSQL", pDataIN, out pDataOUT, out pStError);
            if (string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pStError = "La sentencia SQL está vacía";
                return 1;
            }
            return result;
        }

        public int procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return this.Process("procesar", pDataIn, out pDataOut, out pStError);
        }

        public int progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return this.Process("progreso", pDataIn, out pDataOut, out pStError);
        }

        public int procesaCasino(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return this.Process("procesaCasino", pDataIn, out pDataOut, out pStError);
        }

        public int ProcesarCxP(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return this.Process("ProcesarCxP", pDataIn, out pDataOut, out pStError);
        }
    }
}
