/*
 * Checks that LogClaseObjeto.TestigoObjeto writes a request to a per-user, per-day trace file as
 * the route, two slashes and then JSON, with every field whose name starts with Clave left out.
 */
using System;
using System.IO;
using webapiControl.Clases;
using webapiControl.Models.Request;
using Xunit;

namespace webapiControl.Tests
{
    public class LogClaseObjetoTests
    {
        [Fact]
        public void TestigoObjeto_WritesRouteAndJsonWithoutClaves()
        {
            // A fresh GUID suffix gives this run its own trace file, so text from earlier runs
            // cannot satisfy the assertions.
            string usuario = "testigo" + Guid.NewGuid().ToString("N");
            var request = new CambioClaveRequest
            {
                oEntrada = new EntradaRequest { Usuario = usuario, Clave = "secreta1", Equipo = "pc-7" },
                Id_Usuario = 42,
                Clave_Usuario = "secreta2"
            };

            Assert.True(new LogClaseObjeto().TestigoObjeto(request, usuario, "Acceso/CambioClave"));

            DateTime hoy = DateTime.Now;
            // The date parts are concatenated as plain integers, so single-digit months and days
            // have no leading zero.
            string archivo = "traza\\trace\\" + usuario + "_" + hoy.Year + "_" + hoy.Month + "_" + hoy.Day + ".log";
            string linea = File.ReadAllText(archivo);
            Assert.StartsWith("Acceso/CambioClave//{\"oEntrada\":{", linea);
            Assert.Contains("\"Equipo\":\"pc-7\"", linea);
            Assert.Contains("\"Id_Usuario\":42", linea);
            // This covers both oEntrada.Clave and Clave_Usuario.
            Assert.DoesNotContain("\"Clave", linea);
            Assert.DoesNotContain("secreta", linea);
        }
    }
}
