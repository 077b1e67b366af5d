// Does a COM caller's part: example HOST PORT USER PASSWORD
using System;
using KNmIelipBD;

class Program
{
    static int Main(string[] args)
    {
        KNmIelip server = new KNmIelip();
        server.Set_Appserver(args[0], args[1]);

        object dataOut;
        string error;
        // A result of 1 is a refused login, with the reason in error; the program then exits with
        // 1 before any other call.
        if (server.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error) == 1)
        {
            Console.WriteLine(error);
            return 1;
        }

        Console.WriteLine("Fecha del servidor: " + server.BuscarFechaServidor());

        int recsOut;
        // A single value, not an array, is passed as the query parameters.
        object parameters = "CLIENTE01";
        object ownerData = "";
        Console.WriteLine("Registros: " + server.AS_GetRecords("dspClientes", -1, out recsOut, 0, "SELECT * FROM CLIENTES WHERE CODIGO = :CODIGO", ref parameters, ref ownerData));

        object sqlOut;
        int result = server.EjecutarSQL(new object[] { "UPDATE CLIENTES SET ACTIVO = 1" }, out sqlOut, out error);
        // sqlOut comes back as an object array, cast here so that its items can be joined.
        Console.WriteLine("SQL: " + result + " " + string.Join("|", (object[])sqlOut) + " " + error);

        // Releases the connection; no call follows it.
        server.Dispose();
        return 0;
    }
}
