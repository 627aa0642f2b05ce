// Stand-in for the application server, which can't be had here: a plain per-session service of the
// IKRlMedioWCF contract that answers each operation from its input.
// Start: mono AppServer.exe <host> <port> <provider>...
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KactusDiscovery;
using KRlMedioBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServer : IKRlMedioWCF
    {
        static object[] providers;
        bool loggedIn;

        static void Main(string[] args)
        {
            providers = args.Skip(2).ToArray<object>();
            var host = new ServiceHost(typeof(AppServer));
            var endpoint = host.AddServiceEndpoint(typeof(IKRlMedioWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://" + args[0] + ":" + args[1] + "/" + nameof(IKRlMedioWCF));
            ServiceWrapper<IKRlMedioWCF>.AddObjectArrayKnownType(endpoint.Contract);
            host.Open();
            Console.WriteLine("Listening on " + endpoint.Address);
            Thread.Sleep(Timeout.Infinite);
        }

        static string Show(object value) => value is object[] items ? "{" + string.Join(", ", items.Select(Show)) + "}" : Convert.ToString(value);

        void CheckLogin()
        {
            if (!loggedIn)
                throw new FaultException("No login has been accepted in this session");
        }

        void CheckProvider(string ProviderName)
        {
            CheckLogin();
            if (!providers.Contains(ProviderName))
                throw new FaultException("Unknown provider: " + ProviderName);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            pStError = "";
            if (pDataIN == null || pDataIN.Length == 0 || string.IsNullOrEmpty(Convert.ToString(pDataIN[0])))
            {
                pStError = "Login refused: no user";
                return 1;
            }
            loggedIn = true;
            pDataOUT = pDataIN;
            return 0;
        }

        public object AS_GetProviderNames()
        {
            CheckLogin();
            return providers;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            CheckProvider(ProviderName);
            RecsOut = Params.Length;
            return Params;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            CheckProvider(ProviderName);
            return Data;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            CheckProvider(ProviderName);
            return Row;
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            CheckProvider(ProviderName);
            return OwnerData;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            CheckProvider(ProviderName);
            ErrorCount = 0;
            return null;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            CheckProvider(ProviderName);
            Console.WriteLine("AS_Execute " + ProviderName + " " + CommandText + " " + Show(Params) + " " + Show(OwnerData));
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            CheckLogin();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pStError = "";
            return Generic(pDataIN, out pDataOUT);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            CheckLogin();
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            CheckLogin();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            CheckLogin();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            CheckLogin();
            Console.WriteLine("ActualizarSalidas " + pStCodProg);
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            CheckLogin();
            Console.WriteLine("AsignaEmpresa " + Show(pDataIN));
        }
    }
}
