using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KRlMedioBD.Tests
{
    /// <summary>
    /// Each test has a server of its own: Mono's listener can drop a connection that arrives while
    /// an earlier session of the same server is closing.
    /// </summary>
    public class KRlMedioTests : IDisposable
    {
        /// <summary>
        /// xUnit creates one class instance per test, so each test gets a fresh server process on
        /// its own free port.
        /// </summary>
        readonly Server server = new Server();
        object ownerData = "owner";
        object dataOut;
        string error;
        int count;
        /// <summary>
        /// The expected text of calls that are not resent after the server went away. It is
        /// compared character for character with the COMException message.
        /// </summary>
        const string Inactivity = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        public void Dispose()
        {
            server.Dispose();
        }

        /// <summary>
        /// Asserting the login result here makes a refused login fail the test at this point, not
        /// later inside a server fault.
        /// </summary>
        KRlMedio LoggedIn()
        {
            var medio = server.Connect();
            Assert.Equal(0, medio.ProgramLogin(new object[] { "admin" }, out dataOut, out error));
            return medio;
        }

        [Fact]
        public void ProgramLogin_AcceptsAUserAndRefusesAnEmptyOne()
        {
            Assert.Equal(0, server.Connect().ProgramLogin(new object[] { "admin" }, out dataOut, out error));
            Assert.Equal(new object[] { "admin" }, dataOut);
            Assert.Equal(1, server.Connect().ProgramLogin(new object[] { "" }, out dataOut, out error));
            Assert.Equal("Login refused: no user", error);
        }

        [Fact]
        public void Generic_ReturnsTheServerResult()
        {
            Assert.Equal(2, LoggedIn().Generic(new object[] { "a", 1 }, out dataOut));
            Assert.Equal(new object[] { "a", 1 }, dataOut);
        }

        [Fact]
        public void EjecutarSQL_ReturnsTheServerResult()
        {
            Assert.Equal(1, LoggedIn().EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "select 1" }, dataOut);
            Assert.Equal("", error);
        }

        [Fact]
        public void BuscarPathProgramaArreglo_ReturnsTheServerResult()
        {
            LoggedIn().BuscarPathProgramaArreglo(new object[] { "program" }, "", "", "", out dataOut);
            Assert.Equal(new object[] { "program" }, dataOut);
        }

        [Fact]
        public void GenerarRMT_ReturnsTheServerResult()
        {
            Assert.Equal(3, LoggedIn().GenerarRMT(new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void BuscarFechaServidor_ReturnsTheServerTime()
        {
            var medio = LoggedIn();
            // before is taken after login, and the server runs on this machine, so its clock
            // reading must fall between the two local readings.
            var before = DateTime.Now;
            Assert.InRange(medio.BuscarFechaServidor(), before, DateTime.Now);
        }

        [Fact]
        public void ActualizarSalidas_ReachesTheServer()
        {
            LoggedIn().ActualizarSalidas("PROGRAM7");
            // Returns as soon as the server has printed a line starting with this text.
            // WaitForLine throws TimeoutException after 100 polls of 100 ms.
            server.WaitForLine("ActualizarSalidas PROGRAM7");
        }

        [Fact]
        public void AsignaEmpresa_ReachesTheServer()
        {
            LoggedIn().AsignaEmpresa(new object[] { "company", 4 });
            // The server prints the array as {company, 4}, so the line shows that both elements
            // arrived.
            server.WaitForLine("AsignaEmpresa {company, 4}");
        }

        [Fact]
        public void AS_Execute_ReachesTheServer()
        {
            object parameters = new object[] { "x" };
            LoggedIn().AS_Execute("orders", "run", ref parameters, ref ownerData);
            // The printed line carries the provider, the command text, the params array and
            // ownerData, in that order.
            server.WaitForLine("AS_Execute orders run {x} owner");
        }

        [Fact]
        public void AS_GetProviderNames_ReturnsTheServerProviders()
        {
            // These are the provider names that Server passes on AppServer.exe's command line.
            Assert.Equal(new object[] { "customers", "orders" }, LoggedIn().AS_GetProviderNames());
        }

        [Fact]
        public void AS_GetRecords_ReturnsTheServerRecordsAndClearsParams()
        {
            object parameters = new object[] { 1, "two" };
            Assert.Equal(new object[] { 1, "two" }, LoggedIn().AS_GetRecords("customers", -1, out count, 0, "select", ref parameters, ref ownerData));
            Assert.Equal(2, count);
            Assert.Equal("", parameters);
        }

        [Fact]
        public void AS_DataRequest_ReturnsTheServerResult()
        {
            Assert.Equal(new object[] { "data" }, LoggedIn().AS_DataRequest("customers", new object[] { "data" }));
        }

        [Fact]
        public void AS_RowRequest_ReturnsTheServerResult()
        {
            Assert.Equal("row", LoggedIn().AS_RowRequest("customers", "row", 1, ref ownerData));
        }

        [Fact]
        public void AS_GetParams_ReturnsTheServerResult()
        {
            Assert.Equal("owner", LoggedIn().AS_GetParams("customers", ref ownerData));
        }

        [Fact]
        public void AS_ApplyUpdates_ReturnsANullResultAsDBNull()
        {
            Assert.Equal(DBNull.Value, LoggedIn().AS_ApplyUpdates("customers", "delta", 0, out count, ref ownerData));
            Assert.Equal(0, count);
        }

        [Fact]
        public void Dispose_MakesLaterCallsFail()
        {
            var medio = LoggedIn();
            medio.Dispose();
            // After Dispose, the call surfaces as a COMException.
            Assert.Throws<COMException>(() => medio.GenerarRMT(new object[] { 1 }));
        }

        [Fact]
        public void DBNullAndSingleValues_AreSentAsArrays()
        {
            var medio = LoggedIn();
            object parameters = DBNull.Value;
            Assert.Equal(new object[] { "" }, medio.AS_GetRecords("customers", -1, out count, 0, null, ref parameters, ref ownerData));
            parameters = 5;
            Assert.Equal(new object[] { 5 }, medio.AS_GetRecords("customers", -1, out count, 0, null, ref parameters, ref ownerData));
            Assert.Equal(new object[] { "" }, medio.AS_DataRequest("customers", DBNull.Value));
            // Generic with DBNull.Value counts one element, the "" that replaced it.
            Assert.Equal(1, medio.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, dataOut);
        }

        [Fact]
        public void AS_DataRequest_WithNeitherArrayNorDBNull_ThrowsInvalidCastException()
        {
            // A plain string is neither an array nor DBNull. It gives InvalidCastException, not
            // the COMException that server faults produce.
            Assert.Throws<InvalidCastException>(() => LoggedIn().AS_DataRequest("customers", "data"));
        }

        [Fact]
        public void ServerFaults_BecomeCOMExceptionsWithTheServerText()
        {
            var medio = server.Connect();
            Assert.Equal("No login has been accepted in this session", Assert.Throws<COMException>(() => medio.AS_GetProviderNames()).Message);
            // "invoices" is not among the server's providers, so the provider check faults with
            // this text.
            Assert.Equal("Unknown provider: invoices", Assert.Throws<COMException>(() => LoggedIn().AS_GetParams("invoices", ref ownerData)).Message);
        }

        [Fact]
        public void AfterTheServerRestarts_ReadsReconnectAndReplayTheLogin_UpdatesReportTheTimeout()
        {
            var medio = LoggedIn();
            server.Restart();
            object parameters = new object[] { 1 };
            // The restarted server has no login in any session, yet this read succeeds. So the
            // client must have reconnected and sent the login again before resending it.
            Assert.Equal(new object[] { 1 }, medio.AS_GetRecords("customers", -1, out count, 0, "", ref parameters, ref ownerData));
            // A statement or an update whose call timed out may have run on the server: it is not sent again.
            server.Restart();
            // The two expected messages differ in spacing: two spaces here, none in the
            // AS_ApplyUpdates case below.
            Assert.Equal("System.TimeoutException  " + Inactivity, Assert.Throws<COMException>(() => medio.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error)).Message);
            // A new logged-in client is created on the restarted server before the next restart.
            medio = LoggedIn();
            server.Restart();
            Assert.Equal("System.TimeoutException" + Inactivity, Assert.Throws<COMException>(() => medio.AS_ApplyUpdates("customers", "delta", 0, out count, ref ownerData)).Message);
            // GenerarRMT does not reconnect; Dispose after its failure must not throw.
            server.Restart();
            Assert.Throws<COMException>(() => medio.GenerarRMT(new object[] { 1 }));
            medio.Dispose();
        }
    }
}
