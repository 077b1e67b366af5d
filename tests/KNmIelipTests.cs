/*
 * Tests KNmIelip end to end against a StandInAppServer hosted in this process over net.tcp. The
 * constructor hosts the server on a free loopback port and points KNmIelip at it, and Dispose
 * aborts the host. Most tests log in first, because the server refuses every other call in a
 * session with no user. The expected strings are the server's echoes: the items it received joined
 * with "|", then the session's user and company. RestartServer drops the session, so the last
 * tests check how each member behaves once its session is gone.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using AppServer;
using Xunit;

namespace KNmIelipBD.Tests
{
    /// <summary>
    /// Each test hosts its own stand-in app server on a free loopback port and drives KNmIelip as
    /// a COM caller does: Set_Appserver, then ProgramLogin.
    /// </summary>
    public class KNmIelipTests : IDisposable
    {
        /// <summary>
        /// Text expected at the end of a COMException's message when a call runs after a restart
        /// has dropped its session and is not retried.
        /// </summary>
        const string Inactivity = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Kept so that RestartServer can host again at the address KNmIelip was given in the
        /// constructor.
        /// </summary>
        readonly int port;
        ServiceHost host;
        readonly KNmIelip server = new KNmIelip();

        public KNmIelipTests()
        {
            // Port 0 lets the system pick a free port; the listener is stopped at once so the
            // ServiceHost can open on that number.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            this.port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            this.host = StandInAppServer.Host(this.port);
            this.server.Set_Appserver("localhost", this.port.ToString());
        }

        public void Dispose()
        {
            // Abort drops the host and its open sessions at once, where Close would wait for them.
            this.host.Abort();
        }

        void Login()
        {
            object dataOut;
            string error;
            // With both values non-empty, the server stores "ana" as the session's user, and later
            // replies end with it.
            Assert.Equal(0, this.server.ProgramLogin(new object[] { "ana", "secreta" }, out dataOut, out error));
        }

        void RestartServer()
        {
            // The new host starts with no sessions, so the earlier login is unknown to it.
            this.host.Close();
            this.host = StandInAppServer.Host(this.port);
        }

        [Fact]
        public void LoginReturnsTheServersDataOrItsRefusal()
        {
            object dataOut;
            string error;
            // An empty password makes the server return 1 with its own error text.
            Assert.Equal(1, this.server.ProgramLogin(new object[] { "ana", "" }, out dataOut, out error));
            Assert.Equal("Usuario o clave vacíos", error);
            Assert.Equal(0, this.server.ProgramLogin(new object[] { "ana", "secreta" }, out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, (object[])dataOut);
        }

        [Fact]
        public void ReadsThroughADataProvider()
        {
            this.Login();
            object ownerData = "propio";
            // The company is null until AsignaEmpresa is called, so it joins as an empty last
            // field.
            Assert.Equal("dspClientes|propio|ana|", this.server.AS_GetParams("dspClientes", ref ownerData));
            int recsOut;
            object parameters = new object[] { "C01", 2 };
            // The two parameters are echoed after the command text, and recsOut is their count, 2.
            Assert.Equal("dspClientes|SELECT|C01|2|ana|", this.server.AS_GetRecords("dspClientes", -1, out recsOut, 0, "SELECT", ref parameters, ref ownerData));
            Assert.Equal(2, recsOut);
            Assert.Equal("dspPedidos|P7|ana|", this.server.AS_DataRequest("dspPedidos", new object[] { "P7" }));
            Assert.Equal("dspPedidos|fila|3|ana|", this.server.AS_RowRequest("dspPedidos", "fila", 3, ref ownerData));
            // The server records each provider name once, in the order calls first name it.
            Assert.Equal("dspClientes,dspPedidos", this.server.AS_GetProviderNames());
        }

        [Fact]
        public void WritesThroughADataProvider()
        {
            this.Login();
            int errorCount;
            object ownerData = "";
            // The server returns null, which KNmIelip is expected to turn into DBNull.Value; the
            // server also copies the delta into ownerData.
            Assert.Same(DBNull.Value, this.server.AS_ApplyUpdates("dspClientes", "delta", -1, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);
            Assert.Equal("delta", ownerData);
            object parameters = "P1";
            // The server overwrites both ref arguments with echoes, so ownerData, still "delta",
            // gains the user and an empty company.
            this.server.AS_Execute("dspClientes", "DELETE", ref parameters, ref ownerData);
            Assert.Equal("dspClientes|DELETE|P1|ana|", parameters);
            Assert.Equal("delta|ana|", ownerData);
        }

        [Fact]
        public void GenericRequest()
        {
            this.Login();
            object dataOut;
            // The count of items sent, 2, is returned, and they are echoed with "ana" and a null
            // company.
            Assert.Equal(2, this.server.Generic(new object[] { "a", 1 }, out dataOut));
            Assert.Equal(new object[] { "a", 1, "ana", null }, (object[])dataOut);
        }

        [Fact]
        public void ServerDate()
        {
            this.Login();
            Assert.InRange(this.server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ProgramPathsAndExits()
        {
            this.Login();
            object dataOut;
            this.server.BuscarPathProgramaArreglo(new object[] { "NOM01" }, "P", "A", "ana", out dataOut);
            // The user appears twice: once as an argument and once appended by the server.
            Assert.Equal(new object[] { "NOM01", "P", "A", "ana", "ana", null }, (object[])dataOut);

            TextWriter console = Console.Out;
            StringWriter printed = new StringWriter();
            // The only trace of ActualizarSalidas is the line the in-process server prints;
            // finally restores the console even if the call throws.
            Console.SetOut(printed);
            try
            {
                this.server.ActualizarSalidas("NOM01");
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("ActualizarSalidas ana", printed.ToString());
        }

        [Fact]
        public void TheSessionsCompany()
        {
            this.Login();
            // The first item becomes the session's company and replaces the null at the end of
            // later replies.
            this.server.AsignaEmpresa(new object[] { "E01" });
            object dataOut;
            this.server.Generic(new object[] { "a" }, out dataOut);
            Assert.Equal(new object[] { "a", "ana", "E01" }, (object[])dataOut);
        }

        [Fact]
        public void RmtGeneration()
        {
            this.Login();
            Assert.Equal(2, this.server.GenerarRMT(new object[] { "2026", "12" }));
        }

        [Fact]
        public void SqlOnTheServer()
        {
            this.Login();
            object dataOut;
            string error;
            // The first item is a non-empty string, so the server keeps the count 2 and an empty
            // error.
            Assert.Equal(2, this.server.EjecutarSQL(new object[] { "SELECT 1", "p" }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 1", "p", "ana", null }, (object[])dataOut);
            Assert.Equal("", error);
        }

        [Fact]
        public void ServerProcessesAndTheirProgress()
        {
            this.Login();
            object dataOut;
            string error;
            object[] expected = { "lote", "ana", null };
            Assert.Equal(1, this.server.procesar(new object[] { "lote" }, out dataOut, out error));
            Assert.Equal(expected, (object[])dataOut);
            Assert.Equal(1, this.server.progreso(new object[] { "lote" }, out dataOut, out error));
            Assert.Equal(expected, (object[])dataOut);
            Assert.Equal(1, this.server.procesaCasino(new object[] { "lote" }, out dataOut, out error));
            Assert.Equal(expected, (object[])dataOut);
            Assert.Equal(1, this.server.ProcesarCxP(new object[] { "lote" }, out dataOut, out error));
            Assert.Equal(expected, (object[])dataOut);
        }

        [Fact]
        public void AfterARestartTheRetryingMembersLogInAgain()
        {
            this.Login();
            // The reply still ends with "ana", so the call is expected to log in again and
            // succeed; the single parameter travels as a one-item array.
            this.RestartServer();
            int recsOut;
            object parameters = "C01";
            object ownerData = "";
            Assert.Equal("dsp|SELECT|C01|ana|", this.server.AS_GetRecords("dsp", -1, out recsOut, 0, "SELECT", ref parameters, ref ownerData));
        }

        [Fact]
        public void AfterATimeoutWritesAreReportedAndNotSentAgain()
        {
            // Under Mono, the first call on the old channel after a restart times out.
            this.Login();
            // Writes are expected to fail with the inactivity text instead of being sent again.
            this.RestartServer();
            int errorCount;
            object ownerData = "";
            Assert.EndsWith(Inactivity, Assert.Throws<COMException>(() => this.server.AS_ApplyUpdates("dsp", "delta", -1, out errorCount, ref ownerData)).Message);

            // The setup, login and restart are repeated, so EjecutarSQL starts from the same state
            // as AS_ApplyUpdates.
            this.server.Set_Appserver("localhost", this.port.ToString());
            this.Login();
            this.RestartServer();
            object dataOut;
            string error;
            Assert.EndsWith(Inactivity, Assert.Throws<COMException>(() => this.server.EjecutarSQL(new object[] { "UPDATE" }, out dataOut, out error)).Message);
        }

        [Fact]
        public void AfterARestartTheOtherMembersReportTheFailure()
        {
            this.Login();
            this.RestartServer();
            object dataOut;
            Assert.EndsWith(Inactivity, Assert.Throws<COMException>(() => this.server.Generic(new object[] { "a" }, out dataOut)).Message);

            // On a second restart with no login in between, AS_Execute must still end in a
            // COMException, whatever its text.
            this.RestartServer();
            object parameters = "";
            object ownerData = "";
            Assert.Throws<COMException>(() => this.server.AS_Execute("dsp", "DELETE", ref parameters, ref ownerData));
        }

        [Fact]
        public void DisposeReleasesTheConnection()
        {
            this.Login();
            this.server.Dispose();
            Assert.Throws<COMException>(() => this.server.BuscarFechaServidor());
        }

        [Fact]
        public void ArgumentsAreShapedForTheContract()
        {
            this.Login();
            int recsOut;
            object ownerData = "";
            object parameters = DBNull.Value;
            // DBNull as parameters gives one empty parameter: recsOut is 1, and the ref argument
            // comes back as "".
            Assert.Equal("dsp|||ana|", this.server.AS_GetRecords("dsp", -1, out recsOut, 0, null, ref parameters, ref ownerData));
            Assert.Equal(1, recsOut);
            Assert.Equal("", parameters);
            parameters = 5;
            // A single value, 5, is sent as a one-item array.
            Assert.Equal("dsp||5|ana|", this.server.AS_GetRecords("dsp", -1, out recsOut, 0, null, ref parameters, ref ownerData));
            Assert.Equal("", parameters);

            // DBNull also becomes one item here, and Generic's echo shows that item is the empty
            // string.
            Assert.Equal("dsp||ana|", this.server.AS_DataRequest("dsp", DBNull.Value));
            object dataOut;
            Assert.Equal(1, this.server.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "", "ana", null }, (object[])dataOut);
        }

        [Fact]
        public void AnArgumentThatIsNotAnArrayIsReported()
        {
            this.Login();
            // A string where an array is needed is not wrapped; the COMException message is
            // expected to begin with the cast error's type name.
            Assert.StartsWith("System.InvalidCastException", Assert.Throws<COMException>(() => this.server.AS_DataRequest("dsp", "texto")).Message);
            object dataOut;
            string error;
            Assert.StartsWith("System.InvalidCastException  ", Assert.Throws<COMException>(() => this.server.EjecutarSQL("texto", out dataOut, out error)).Message);
        }

        [Fact]
        public void AServerFaultReachesTheCallerWithItsText()
        {
            // With no login, the server's FaultException text is expected as the whole
            // COMException message.
            Assert.Equal("No hay una sesión iniciada para AS_GetProviderNames", Assert.Throws<COMException>(() => this.server.AS_GetProviderNames()).Message);
        }
    }
}
