/*
 * Starts the program once for the whole "Sitio" collection through stubs/start.sh on free ports,
 * and then checks the home page, the help pages and a sign-in over HTTP. Sitio is the shared
 * fixture: its constructor blocks until the script prints its ready line, and test classes reach
 * the program through Url, Cliente and Get. Dispose stops the script after the last test in the
 * collection.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xunit;

namespace webapiControl.Tests
{
    /// <summary>Starts the program the way the README does (stubs/start.sh), on free ports.</summary>
    public class Sitio : IDisposable
    {
        public readonly string Url;
        public readonly HttpClient Cliente = new HttpClient();
        private readonly Process inicio;

        public Sitio()
        {
            // The HTTP port is chosen first and kept for Url, while the FastCGI port is only
            // handed to the script.
            int puerto = Servidores.PuertoLibre();
            var datos = new ProcessStartInfo("bash", "\"" + Servidores.Raiz + "/stubs/start.sh\"") { UseShellExecute = false, RedirectStandardOutput = true };
            datos.EnvironmentVariables["PORT"] = puerto.ToString();
            datos.EnvironmentVariables["FASTCGI_PORT"] = Servidores.PuertoLibre().ToString();
            inicio = Process.Start(datos);
            // The handler is attached before BeginOutputReadLine, so the ready line cannot be read
            // before anything is listening for it.
            var listo = new ManualResetEventSlim();
            inicio.OutputDataReceived += (s, e) => { if (e.Data != null && e.Data.StartsWith("webapiControl: http")) listo.Set(); };
            inicio.BeginOutputReadLine();
            // The wait is capped at 300000 ms, which is five minutes, and a timeout fails the
            // fixture and therefore every test in the collection.
            Assert.True(listo.Wait(300000), "stubs/start.sh did not start the program");
            Url = "http://127.0.0.1:" + puerto;
        }

        public string Get(string ruta)
        {
            // This blocks on .Result, and any status other than 200 fails the calling test before
            // the body is read.
            HttpResponseMessage respuesta = Cliente.GetAsync(Url + ruta).Result;
            Assert.Equal(HttpStatusCode.OK, respuesta.StatusCode);
            return respuesta.Content.ReadAsStringAsync().Result;
        }

        public void Dispose()
        {
            // The kill command signals only the bash process that runs the script, and the second
            // wait gives it up to 30 seconds to exit.
            Process.Start("kill", "-TERM " + inicio.Id).WaitForExit();
            inicio.WaitForExit(30000);
        }
    }

    /// <summary>
    /// Every class marked [Collection("Sitio")] receives the same Sitio instance, so the program
    /// starts once rather than once per test.
    /// </summary>
    [CollectionDefinition("Sitio")]
    public class ColeccionSitio : ICollectionFixture<Sitio>
    {
    }

    [Collection("Sitio")]
    public class SitioTests
    {
        private readonly Sitio sitio;

        public SitioTests(Sitio sitio)
        {
            this.sitio = sitio;
        }

        [Fact]
        public void HomePage_ShowsItsTitle()
        {
            Assert.Contains("<title>Home Page - webapiControl</title>", sitio.Get("/"));
        }

        [Fact]
        public void HelpPages_ListTheApiAndShowOneActionWithTheBsonSample()
        {
            // The help index has to link to the Abono_pUP action page that the next request opens.
            Assert.Contains("<a href=\"/Help/Api/POST-api-Abono-Abono_pUP\">POST api/Abono/Abono_pUP</a>", sitio.Get("/Help"));

            string api = sitio.Get("/Help/Api/POST-api-Abono-Abono_pUP");
            Assert.Contains("AbonoRequest", api);
            Assert.Contains("<td>Archivos_IMG</td>", api);
            Assert.Contains("Binary JSON content. See http://bsonspec.org for details.", api);
        }

        [Fact]
        public async Task ValidaAcceso_SignsInThroughTheStartedProgram()
        {
            string cuerpo = "{\"Id_Ambiente\":1,\"Usuario\":\"residente\",\"Clave\":\"Casa2026\",\"Aplicacion\":1,\"Equipo\":\"pc\",\"Sesion\":0,\"Pantalla\":\"login\"}";
            HttpResponseMessage respuesta = await sitio.Cliente.PostAsync(sitio.Url + "/api/Acceso/ValidaAcceso", new StringContent(cuerpo, Encoding.UTF8, "application/json"));

            // The response body is a JSON string, and it has to match the pattern as a whole:
            // leading digits followed by this fixed colon-separated sequence.
            Assert.Matches(@"^\d+:1:2:0:0:1:1:0:1:1:0::1$", JsonConvert.DeserializeObject<string>(await respuesta.Content.ReadAsStringAsync()));
        }
    }
}
