using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Xunit;

namespace KNmNcconBD.Tests
{
    /// <summary>
    /// xUnit builds one StandIn for the whole class and disposes it after the last test, so these
    /// tests share one mono process on one port.
    /// </summary>
    public class KNmNcconTests : IClassFixture<StandIn>
    {
        readonly StandIn server;

        public KNmNcconTests(StandIn server) { this.server = server; }

        /// <summary>
        /// Only points the proxy at the server, so the fault test can make a call with no
        /// ProgramLogin sent.
        /// </summary>
        static KNmNccon Connect(string port)
        {
            var proxy = new KNmNccon();
            proxy.Set_Appserver("localhost", port);
            return proxy;
        }

        static KNmNccon Login(string port)
        {
            KNmNccon proxy = Connect(port);
            Assert.Equal(0, proxy.ProgramLogin(new object[] { "ana", "clave" }, out object user, out string error));
            return proxy;
        }

        // What the stand-in answers: the method, the session's user and company, then each input.
        static object[] Answer(string method, params object[] inputs) => new object[] { method, "ana", null }.Concat(inputs).ToArray();

        [Fact]
        public void ProgramLoginAnswersTheUserAndRefusesAnEmptyOne()
        {
            using KNmNccon proxy = Connect(server.Port);
            Assert.Equal(0, proxy.ProgramLogin(new object[] { "ana", "clave" }, out object user, out string error));
            Assert.Equal(new object[] { "ana" }, user);
            Assert.Equal(1, proxy.ProgramLogin(new object[] { "", "clave" }, out user, out error));
            Assert.Equal("El usuario es obligatorio", error);
        }

        [Fact]
        public void AS_GetRecordsSendsTheRequestAndResetsParams()
        {
            using KNmNccon proxy = Login(server.Port);
            object parameters = new object[] { "P1", 7 }, owner = "o";
            object records = proxy.AS_GetRecords("dsp", 5, out int recsOut, 0, "select 1", ref parameters, ref owner);
            Assert.Equal(Answer("AS_GetRecords", "dsp", 5, 0, "select 1", new object[] { "P1", 7 }, "o"), records);
            Assert.Equal(9, recsOut);
            // The ref Params is expected back as "" rather than as the answer array.
            Assert.Equal("", parameters);
        }

        [Fact]
        public void AS_ApplyUpdatesSendsTheDeltaAndAnswersDBNull()
        {
            using KNmNccon proxy = Login(server.Port);
            object delta = new object[] { new object[] { 1, "a" }, new object[] { 2, "b" } }, owner = null;
            Assert.Equal(DBNull.Value, proxy.AS_ApplyUpdates("dsp", delta, 3, out int errors, ref owner));
            Assert.Equal(0, errors);
            // OwnerData was sent as null, so null is the last input echoed back in it.
            Assert.Equal(Answer("AS_ApplyUpdates", "dsp", delta, 3, null), owner);
        }

        [Fact]
        public void AS_DataRequest()
        {
            using KNmNccon proxy = Login(server.Port);
            Assert.Equal(Answer("AS_DataRequest", "dsp", new object[] { "a", 1 }), proxy.AS_DataRequest("dsp", new object[] { "a", 1 }));
        }

        [Fact]
        public void AS_GetProviderNames()
        {
            using KNmNccon proxy = Login(server.Port);
            Assert.Equal("AS_GetProviderNames,ana,", proxy.AS_GetProviderNames());
        }

        [Fact]
        public void AS_GetParams()
        {
            using KNmNccon proxy = Login(server.Port);
            object owner = new object[] { "o", 1 };
            Assert.Equal(Answer("AS_GetParams", "dsp", new object[] { "o", 1 }), proxy.AS_GetParams("dsp", ref owner));
            Assert.Equal(Answer("AS_GetParams", "dsp", new object[] { "o", 1 }), owner);
        }

        [Fact]
        public void AS_RowRequest()
        {
            using KNmNccon proxy = Login(server.Port);
            object owner = "o";
            Assert.Equal(Answer("AS_RowRequest", "dsp", new object[] { 1, "a" }, 2, "o"), proxy.AS_RowRequest("dsp", new object[] { 1, "a" }, 2, ref owner));
        }

        [Fact]
        public void AS_Execute()
        {
            using KNmNccon proxy = Login(server.Port);
            object parameters = new object[] { "P1", 7 }, owner = "o";
            proxy.AS_Execute("dsp", "exec", ref parameters, ref owner);
            Assert.Equal(Answer("AS_Execute", "dsp", "exec", new object[] { "P1", 7 }, "o"), parameters);
        }

        [Fact]
        public void Generic()
        {
            using KNmNccon proxy = Login(server.Port);
            // 4 is the answer's length: three session fields and the one input array.
            Assert.Equal(4, proxy.Generic(new object[] { "a", 1 }, out object data));
            // The cast to object keeps the array as one params argument; without it Answer would
            // spread its two items as separate inputs.
            Assert.Equal(Answer("Generic", (object)new object[] { "a", 1 }), data);
        }

        [Fact]
        public void BuscarFechaServidorAnswersTheServersNow()
        {
            using KNmNccon proxy = Login(server.Port);
            Assert.InRange(proxy.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidasReachesTheServer()
        {
            using KNmNccon proxy = Login(server.Port);
            proxy.ActualizarSalidas("PRG42");
            Assert.True(server.Printed("ActualizarSalidas,ana,,PRG42"));
        }

        [Fact]
        public void BuscarPathProgramaArreglo()
        {
            using KNmNccon proxy = Login(server.Port);
            proxy.BuscarPathProgramaArreglo(new object[] { "P1", "P2" }, "x=1", "A", "ana", out object data);
            Assert.Equal(Answer("BuscarPathProgramaArreglo", new object[] { "P1", "P2" }, "x=1", "A", "ana"), data);
        }

        [Fact]
        public void GenerarRMT()
        {
            using KNmNccon proxy = Login(server.Port);
            Assert.Equal(4, proxy.GenerarRMT(new object[] { "a", 1 }));
        }

        [Fact]
        public void AsignaEmpresaCarriesTheCompanyIntoLaterCalls()
        {
            using KNmNccon proxy = Login(server.Port);
            proxy.AsignaEmpresa(new object[] { "EMP01", 1 });
            Assert.Equal("AS_GetProviderNames,ana,EMP01", proxy.AS_GetProviderNames());
        }

        [Fact]
        public void EjecutarSQL()
        {
            using KNmNccon proxy = Login(server.Port);
            Assert.Equal(4, proxy.EjecutarSQL(new object[] { "update t", 1 }, out object data, out string error));
            Assert.Equal(Answer("EjecutarSQL", (object)new object[] { "update t", 1 }), data);
            // A string out part with no fixed reply comes back as "".
            Assert.Equal("", error);
        }

        [Fact]
        public void AsignarDatosInc()
        {
            using KNmNccon proxy = Login(server.Port);
            Assert.Equal(Answer("AsignarDatosInc", (object)new object[] { "a", 1 }), proxy.AsignarDatosInc(new object[] { "a", 1 }, out object data));
            Assert.Equal(Answer("AsignarDatosInc", (object)new object[] { "a", 1 }), data);
        }

        [Fact]
        public void AbrirQryNmNccon()
        {
            using KNmNccon proxy = Login(server.Port);
            Assert.Equal(Answer("AbrirQryNmNccon", (object)new object[] { "a", 1 }), proxy.AbrirQryNmNccon(new object[] { "a", 1 }, out object data));
            Assert.Equal(Answer("AbrirQryNmNccon", (object)new object[] { "a", 1 }), data);
        }

        [Fact]
        public void DisposeClosesTheSession()
        {
            // No using here, since Dispose is the step under test.
            KNmNccon proxy = Login(server.Port);
            proxy.Dispose();
            Assert.Throws<COMException>(() => proxy.BuscarFechaServidor());
        }

        [Fact]
        public void DBNullAndNullInputsAreConvertedBeforeTheyAreSent()
        {
            using KNmNccon proxy = Login(server.Port);
            object parameters = DBNull.Value, owner = null;
            // Index 6 is CommandText and index 7 Params, after the session fields and
            // ProviderName, Count and Options.
            object[] records = (object[])proxy.AS_GetRecords("dsp", 1, out int recsOut, 0, null, ref parameters, ref owner);
            // A null CommandText is expected to arrive as "" and a DBNull Params as a one-item
            // array holding "".
            Assert.Equal("", records[6]);
            Assert.Equal(new object[] { "" }, records[7]);
            parameters = "P1";
            records = (object[])proxy.AS_GetRecords("dsp", 1, out recsOut, 0, "select 1", ref parameters, ref owner);
            // A single non-array value is expected to arrive wrapped in a one-item array.
            Assert.Equal(new object[] { "P1" }, records[7]);
            Assert.Equal(Answer("AS_DataRequest", "dsp", new object[] { "" }), proxy.AS_DataRequest("dsp", DBNull.Value));
            proxy.Generic(DBNull.Value, out object data);
            Assert.Equal(Answer("Generic", (object)new object[] { "" }), data);
        }

        [Fact]
        public void ACallBeforeLoginThrowsTheServersFault()
        {
            using KNmNccon proxy = Connect(server.Port);
            COMException e = Assert.Throws<COMException>(() => proxy.BuscarFechaServidor());
            Assert.Equal("La sesion no ha ingresado: llame ProgramLogin antes de BuscarFechaServidor", e.Message);
        }

        [Fact]
        public void ProgramLoginWithNoServerAnswersTheConnectionError()
        {
            // FreePort releases the port it found, so no server should be listening on it.
            string port = StandIn.FreePort();
            using KNmNccon proxy = Connect(port);
            // The call is expected to return 0, with the connection failure reported only through
            // the error text, which names the endpoint address.
            Assert.Equal(0, proxy.ProgramLogin(new object[] { "ana", "clave" }, out object user, out string error));
            Assert.Contains("net.tcp://localhost:" + port + "/KNmNcconWCF", error);
        }

        [Fact]
        public void ADroppedConnectionIsOpenedAndLoggedInAgain()
        {
            // A private StandIn, so that stopping it leaves the class fixture running; it keeps
            // the same Port across Stop and Start.
            using var restarted = new StandIn();
            using KNmNccon proxy = Login(restarted.Port);
            restarted.Stop();
            restarted.Start();
            object parameters = "P1", owner = null;
            // The restarted process has a new session with no user, which would fault any call, so
            // "ana" at index 1 shows the proxy connected and logged in again.
            Assert.Equal("ana", ((object[])proxy.AS_GetRecords("dsp", 1, out int recsOut, 0, "", ref parameters, ref owner))[1]);
            restarted.Stop();
            restarted.Start();
            // The same recovery is checked on a second restart, for a call with out parts.
            Assert.Equal(4, proxy.EjecutarSQL(new object[] { "update t" }, out object data, out string error));
            Assert.Equal("ana", ((object[])data)[1]);
            restarted.Stop();
            // With no server left, the failure is expected as a CommunicationException or
            // subclass, not the COMException that server faults become.
            Assert.ThrowsAny<CommunicationException>(() => proxy.AS_GetRecords("dsp", 1, out recsOut, 0, "", ref parameters, ref owner));
        }
    }
}
