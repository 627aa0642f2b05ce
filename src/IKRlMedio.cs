/*
 * Declares the COM-visible interface, under a fixed GUID, through which COM clients reach
 * KRlMedio's server setup, login and data calls. Arrays cross it as plain object parameters, and
 * the implementation casts them to object[] before sending them on.
 */
using System;
using System.Runtime.InteropServices;

namespace KRlMedioBD
{
    [ComVisible(true)]
    [Guid("57B32E46-3CE8-43A0-9150-0AD662AE4322")]
    public interface IKRlMedio
    {
        void Set_Appserver(string host, string port);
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
