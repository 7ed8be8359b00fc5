/*
 * Checks the traces and errors that a call leaves behind, posting requests through the shared
 * Servidores fixture with extra settings such as a log password or the database log mode. In file
 * mode the test reads the error file. In database mode it reads the lines the fixture records
 * after a captured count, with LineasDesde(desde) returning only this call's lines. Each test uses
 * its own user name so that its trace lines can be told apart from those of other tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Encriptar_DesEncriptar;
using webapiControl.Models.Request;
using Xunit;

namespace webapiControl.Tests
{
    /// <summary>The traces and errors that every call writes, to files or through the log procedures.</summary>
    [Collection("Servidores")]
    public class TraceTests
    {
        private readonly Servidores servidores;

        public TraceTests(Servidores servidores)
        {
            this.servidores = servidores;
        }

        /// <summary>
        /// The usuario argument is the only value that changes between calls, and the log-procedure
        /// lines are filtered on it.
        /// </summary>
        private static Tipo_PagoRequest Pago(string usuario)
        {
            return new Tipo_PagoRequest
            {
                oEntrada = new EntradaRequest { Id_Ambiente = 1, Usuario = usuario, Clave = "Admin2026", Aplicacion = 1, Equipo = "pc-7", Pantalla = "pagos" },
                Id_Usuario = 1,
                Cve_Operacion = "A",
                Desc_TipoPago = "Transferencia"
            };
        }

        [Fact]
        public void WrongLogPassword_AnswersLoginFailedAndWritesTheErrorFile()
        {
            string archivo = "traza\\trace\\error.log";
            // The file length is recorded before the call so that only text appended by this call
            // is searched; if the file does not exist yet, reading starts at 0.
            long antes = File.Exists(archivo) ? new FileInfo(archivo).Length : 0;

            string respuesta = servidores.Post("Tipo_Pago/Tipo_Pago_pUP", Pago("admin"), "clave_log=" + new CCryptorEngine().Encriptar("ClaveMala"));

            Assert.StartsWith("ERROR[Login failed for user 'webapi_log'.", respuesta);
            using (var lector = new StreamReader(archivo))
            {
                lector.BaseStream.Seek(antes, SeekOrigin.Begin);
                // The error file holds a tab followed by the first line of the answer, so a
                // multi-line answer is matched only by its first line.
                Assert.Contains("\t" + respuesta.Split('\n')[0], lector.ReadToEnd());
            }
        }

        [Fact]
        public void DatabaseMode_SendsTheTracesToTheLogProcedure()
        {
            // The line count is captured before posting, so that LineasDesde returns only lines
            // produced by this call.
            int desde = servidores.Lineas;

            servidores.Post("Tipo_Pago/Tipo_Pago_pUP", Pago("trazadb"), "activarlog_error_archivo=NO");

            var trazas = servidores.LineasDesde(desde).Where(l => l.StartsWith("logRegistraTraceAplicacion_pUP 'trazadb', ")).ToList();
            // Three traces are expected in order: the request JSON, the session statement that
            // wraps the procedure call, and the procedure statement itself.
            Assert.Equal(3, trazas.Count);
            Assert.StartsWith("logRegistraTraceAplicacion_pUP 'trazadb', 'Tipo_Pago/Tipo_Pago_pUP//{\"oEntrada\":{", trazas[0]);
            Assert.DoesNotContain("Clave", trazas[0]);
            // This request-JSON trace ends with a final 0, whereas the encrypted test expects a
            // final 1.
            Assert.EndsWith("', NULL, NULL, 0", trazas[0]);
            Assert.StartsWith("logRegistraTraceAplicacion_pUP 'trazadb', 'exec cnxSesion_pUP 'M', 0, 1, 0, 'pc-7', 'pagos', 'exec Tipo_Pago_pUP", trazas[1]);
            Assert.Equal("logRegistraTraceAplicacion_pUP 'trazadb', 'exec Tipo_Pago_pUP 1, 'A', 0, 'Transferencia', NULL', NULL, NULL, 0", trazas[2]);
        }

        [Fact]
        public void DatabaseMode_WithEncriptar_StoresTheTraceEncrypted()
        {
            int desde = servidores.Lineas;

            servidores.Post("Tipo_Pago/Tipo_Pago_pUP", Pago("trazacifrada"), "activarlog_error_archivo=NO", "Encriptar=SI");

            // Only lines whose second argument is base64 text and whose final value is 1 match;
            // each captured value is decrypted with the same CCryptorEngine used to encrypt the
            // password.
            var cifradas = servidores.LineasDesde(desde)
                .Select(l => Regex.Match(l, @"^logRegistraTraceAplicacion_pUP 'trazacifrada', '([A-Za-z0-9+/=]+)', NULL, NULL, 1$"))
                .Where(m => m.Success).Select(m => new CCryptorEngine().Desencriptar(m.Groups[1].Value)).ToList();
            Assert.Equal(3, cifradas.Count);
            Assert.StartsWith("Tipo_Pago/Tipo_Pago_pUP//{\"oEntrada\":{", cifradas[0]);
            Assert.Equal("exec Tipo_Pago_pUP 1, 'A', 0, 'Transferencia', NULL", cifradas[2]);
        }

        [Fact]
        public void DatabaseMode_SendsAFailedCallToTheErrorProcedure()
        {
            int desde = servidores.Lineas;
            // No date is set, so the statement sends '0001-01-01 00:00:00.000', which makes the
            // call fail with the SqlDateTime overflow error.
            var caja = new Caja_ChicaRequest { oEntrada = Pago("trazaerror").oEntrada, Id_Usuario = 1, Cve_Operacion = "A" };

            string respuesta = servidores.Post("Caja_Chica/Caja_Chica_pUP", caja, "activarlog_error_archivo=NO");

            Assert.StartsWith("ERROR[SqlDateTime overflow", respuesta);
            var lineas = servidores.LineasDesde(desde);
            // The trace of the failed statement has to carry 1 and the full error answer just
            // before the final 0.
            Assert.Contains(lineas, l => l.StartsWith("logRegistraTraceAplicacion_pUP 'trazaerror', 'exec Caja_Chica_pUP 1, 'A', '0001-01-01 00:00:00.000'") && l.EndsWith(", 1, '" + respuesta + "', 0"));
            // The error procedure receives exactly the text that was returned to the caller.
            Assert.Contains("logRegistraErrorAplicacion_pUP '" + respuesta + "'", lineas);
        }
    }
}
