/*
 * Runs an external SqlServer process on a free loopback port and records its output lines, then
 * sends each request to the application inside a separate AppDomain. That AppDomain's
 * configuration file carries the server address and any per-call setting overrides. Domains are
 * cached by their settings, so calls with the same settings reuse one. Inside the domain, Api
 * builds an in-memory HttpServer from WebApiConfig.Register. xUnit shares one Servidores across
 * the "Servidores" collection, with parallel test runs turned off. Dispose unloads every domain
 * before it stops the process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using System.Web.Http;
using Newtonsoft.Json;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace webapiControl.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in once, on a free loopback port, and posts requests to the
    /// application in an AppDomain whose settings point at it (ConfigurationManager reads each
    /// domain's own configuration file, so a test can change a setting without touching the others).
    /// </summary>
    public class Servidores : IDisposable
    {
        public static readonly string Raiz = BuscarRaiz();
        /// <summary>
        /// The process's output thread fills this list while tests read it, so every access locks
        /// on the list itself.
        /// </summary>
        public readonly List<string> Salida = new List<string>();
        private readonly Process sql;
        private readonly string servidor;
        private readonly Dictionary<string, AppDomain> dominios = new Dictionary<string, AppDomain>();

        public Servidores()
        {
            int puerto = PuertoLibre();
            sql = Process.Start(new ProcessStartInfo("dotnet", "\"" + Raiz + "/stubs/SqlServer/bin/SqlServer.dll\" --port " + puerto + " --login webapi_log --password ClaveLog2026")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // The constructor blocks until a line starting with "listening" arrives. If none comes
            // within 30 seconds, the assertion below fails.
            var listo = new ManualResetEventSlim();
            sql.OutputDataReceived += (s, e) =>
            {
                // A null line marks the end of the output stream.
                if (e.Data == null) return;
                lock (Salida) Salida.Add(e.Data);
                if (e.Data.StartsWith("listening")) listo.Set();
            };
            sql.BeginOutputReadLine();
            Assert.True(listo.Wait(30000), "the SQL Server stand-in did not start");
            // Uses the "host,port" form of a SQL Server data source. CrearDominio writes it into
            // the "servidor" setting of every domain.
            servidor = "127.0.0.1," + puerto;
        }

        /// <summary>Posts the body as JSON to api/{ruta} and returns the text the action answered
        /// (an error status throws InvalidOperationException with the status and the body).
        /// Each ajuste is "key=value", a setting that differs from App.config.</summary>
        public string Post(string ruta, object cuerpo, params string[] ajustes)
        {
            // The key keeps the settings in their given order. So ["a=1","b=2"] and ["b=2","a=1"]
            // create two separate domains.
            string clave = string.Join("\n", ajustes);
            AppDomain dominio;
            if (!dominios.TryGetValue(clave, out dominio))
                dominios[clave] = dominio = CrearDominio(ajustes);
            // Api is a MarshalByRefObject, so Post runs in the other domain, and only the two
            // strings and the result cross over.
            var api = (Api)dominio.CreateInstanceAndUnwrap(typeof(Api).Assembly.FullName, typeof(Api).FullName);
            return api.Post(ruta, JsonConvert.SerializeObject(cuerpo));
        }

        /// <summary>The stand-in's lines (one per call) written since the given count.</summary>
        public List<string> LineasDesde(int desde)
        {
            lock (Salida) return Salida.Skip(desde).ToList();
        }

        public int Lineas
        {
            get { lock (Salida) return Salida.Count; }
        }

        private AppDomain CrearDominio(string[] ajustes)
        {
            XDocument config = XDocument.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            // The server setting is applied first and the overrides after it. So an override of
            // "servidor" replaces the started process's address.
            foreach (string ajuste in new[] { "servidor=" + servidor }.Concat(ajustes))
            {
                // The split happens at the first '=' only, so "k=a=b" sets key "k" to "a=b".
                // Single throws unless exactly one add element has that key.
                string[] partes = ajuste.Split(new[] { '=' }, 2);
                config.Descendants("add").Single(a => (string)a.Attribute("key") == partes[0]).SetAttributeValue("value", partes[1]);
            }
            string archivo = Path.Combine(Path.GetTempPath(), "webapiControl.Tests." + Guid.NewGuid().ToString("N") + ".config");
            config.Save(archivo);
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = archivo };
            // Each domain's name includes the number of domains cached before it.
            return AppDomain.CreateDomain("ajustes " + dominios.Count, null, setup);
        }

        public static int PuertoLibre()
        {
            // Port 0 lets the operating system choose a free port, which is read back and then
            // released.
            var escucha = new TcpListener(IPAddress.Loopback, 0);
            escucha.Start();
            int puerto = ((IPEndPoint)escucha.LocalEndpoint).Port;
            escucha.Stop();
            return puerto;
        }

        private static string BuscarRaiz()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the base directory until stubs/start.sh exists. TrimEnd('/') makes
            // GetDirectoryName drop a whole folder instead of only a trailing slash.
            while (!File.Exists(Path.Combine(dir, "stubs", "start.sh")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }

        public void Dispose()
        {
            foreach (AppDomain dominio in dominios.Values)
                AppDomain.Unload(dominio);
            sql.Kill();
            sql.WaitForExit();
        }

        /// <summary>The application as it joins itself: an in-memory HttpServer configured by its own
        /// WebApiConfig.Register.</summary>
        public class Api : MarshalByRefObject
        {
            public string Post(string ruta, string json)
            {
                // A fresh configuration is built for every call, inside the domain that holds the
                // altered settings.
                var config = new HttpConfiguration();
                WebApiConfig.Register(config);
                using (var cliente = new HttpClient(new HttpServer(config)))
                {
                    HttpResponseMessage respuesta = cliente.PostAsync("http://localhost/api/" + ruta, new StringContent(json, Encoding.UTF8, "application/json")).Result;
                    string texto = respuesta.Content.ReadAsStringAsync().Result;
                    if (!respuesta.IsSuccessStatusCode)
                        throw new InvalidOperationException((int)respuesta.StatusCode + " " + texto);
                    // The action answers a JSON string, which is decoded here into plain text.
                    return JsonConvert.DeserializeObject<string>(texto);
                }
            }
        }
    }

    /// <summary>
    /// Test classes marked [Collection("Servidores")] all receive this single shared Servidores
    /// instance.
    /// </summary>
    [CollectionDefinition("Servidores")]
    public class ColeccionServidores : ICollectionFixture<Servidores>
    {
    }
}
