using System;
using System.CodeDom.Compiler;
using System.ServiceModel;

namespace KNmIelipBD.ServiceReference
{
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(Namespace = "http://kactus", ConfigurationName = "ServiceReference.IKNmIelipWCF", SessionMode = SessionMode.Required)]
    public interface IAppServerContract
    {
        [OperationContract(Action = "http://kactus/IKNmIelipWCF/AS_ApplyUpdates", ReplyAction = "http://kactus/IKNmIelipWCF/AS_ApplyUpdatesResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);

        [OperationContract(Action = "http://kactus/IKNmIelipWCF/AS_GetRecords", ReplyAction = "http://kactus/IKNmIelipWCF/AS_GetRecordsResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);

        [ServiceKnownType(typeof(object[]))]
        [OperationContract(Action = "http://kactus/IKNmIelipWCF/AS_DataRequest", ReplyAction = "http://kactus/IKNmIelipWCF/AS_DataRequestResponse")]
        object AS_DataRequest(string ProviderName, object[] Data);

        [OperationContract(Action = "http://kactus/IKNmIelipWCF/AS_GetProviderNames", ReplyAction = "http://kactus/IKNmIelipWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();

        [ServiceKnownType(typeof(object[]))]
        [OperationContract(Action = "http://kactus/IKNmIelipWCF/AS_GetParams", ReplyAction = "http://kactus/IKNmIelipWCF/AS_GetParamsResponse")]
        object AS_GetParams(string ProviderName, ref object OwnerData);

        [ServiceKnownType(typeof(object[]))]
        [OperationContract(Action = "http://kactus/IKNmIelipWCF/AS_RowRequest", ReplyAction = "http://kactus/IKNmIelipWCF/AS_RowRequestResponse")]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);

        [OperationContract(Action = "http://kactus/IKNmIelipWCF/AS_Execute", ReplyAction = "http://kactus/IKNmIelipWCF/AS_ExecuteResponse")]
        [ServiceKnownType(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);

        [OperationContract(Action = "http://kactus/IKNmIelipWCF/ProgramLogin", ReplyAction = "http://kactus/IKNmIelipWCF/ProgramLoginResponse")]
        [ServiceKnownType(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);

        [ServiceKnownType(typeof(object[]))]
        [OperationContract(Action = "http://kactus/IKNmIelipWCF/Generic", ReplyAction = "http://kactus/IKNmIelipWCF/GenericResponse")]
        int Generic(object[] pDataIN, out object[] pDataOUT);

        [OperationContract(Action = "http://kactus/IKNmIelipWCF/BuscarFechaServidor", ReplyAction = "http://kactus/IKNmIelipWCF/BuscarFechaServidorResponse")]
        DateTime BuscarFechaServidor();

        [OperationContract(Action = "http://kactus/IKNmIelipWCF/ActualizarSalidas", ReplyAction = "http://kactus/IKNmIelipWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);

        [OperationContract(Action = "http://kactus/IKNmIelipWCF/BuscarPathProgramaArreglo", ReplyAction = "http://kactus/IKNmIelipWCF/BuscarPathProgramaArregloResponse")]
        [ServiceKnownType(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);

        [ServiceKnownType(typeof(object[]))]
        [OperationContract(Action = "http://kactus/IKNmIelipWCF/GenerarRMT", ReplyAction = "http://kactus/IKNmIelipWCF/GenerarRMTResponse")]
        int GenerarRMT(object[] pDataIN);

        [OperationContract(Action = "http://kactus/IKNmIelipWCF/AsignaEmpresa", ReplyAction = "http://kactus/IKNmIelipWCF/AsignaEmpresaResponse")]
        [ServiceKnownType(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);

        [OperationContract(Action = "http://kactus/IKNmIelipWCF/EjecutarSQL", ReplyAction = "http://kactus/IKNmIelipWCF/EjecutarSQLResponse")]
        [ServiceKnownType(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);

        [ServiceKnownType(typeof(object[]))]
        [OperationContract(Action = "http://kactus/IKNmIelipWCF/procesar", ReplyAction = "http://kactus/IKNmIelipWCF/procesarResponse")]
        int procesar(object[] pDataIn, out object[] pDataOut, out string pStError);

        [ServiceKnownType(typeof(object[]))]
        [OperationContract(Action = "http://kactus/IKNmIelipWCF/progreso", ReplyAction = "http://kactus/IKNmIelipWCF/progresoResponse")]
        int progreso(object[] pDataIn, out object[] pDataOut, out string pStError);

        [OperationContract(Action = "http://kactus/IKNmIelipWCF/procesaCasino", ReplyAction = "http://kactus/IKNmIelipWCF/procesaCasinoResponse")]
        [ServiceKnownType(typeof(object[]))]
        int procesaCasino(object[] pDataIn, out object[] pDataOut, out string pStError);

        [OperationContract(Action = "http://kactus/IKNmIelipWCF/ProcesarCxP", ReplyAction = "http://kactus/IKNmIelipWCF/ProcesarCxPResponse")]
        [ServiceKnownType(typeof(object[]))]
        int ProcesarCxP(object[] pDataIn, out object[] pDataOut, out string pStError);
    }
}
