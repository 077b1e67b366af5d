/*
 * Declares the COM-visible contract that COM clients call: a setup call taking host and port, a
 * login, and operations that pass untyped object values carrying arrays, with int results and
 * error text returned through out parameters.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmIelipBD
{
    /// <summary>
    /// COM clients bind to this interface through the fixed GUID, so changing it breaks clients
    /// already built against it.
    /// </summary>
    [Guid("14492E81-D50B-4887-8C72-7EF2302B227C")]
    [ComVisible(true)]
    public interface IKNmIelip
    {
        void Set_Appserver(string valueA, string valueB);


        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        int Generic(object pDataIN, out object pDataOUT);

        DateTime BuscarFechaServidor();

        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

        int GenerarRMT(object pDataIN);

        void AsignaEmpresa(object pDataIN);

        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);

        int procesar(object pDataIn, out object pDataOut, out string pStError);

        int progreso(object pDataIn, out object pDataOut, out string pStError);

        int procesaCasino(object pDataIn, out object pDataOut, out string pStError);

        int ProcesarCxP(object pDataIn, out object pDataOut, out string pStError);
        
    }
}
