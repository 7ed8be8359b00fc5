/*
 * Runs one POST action that hands the request to TestigoObjeto, then passes its session values and
 * operation key to a process-running database helper and returns that helper's string.
 */
namespace webapiControl.Controllers
{
    using System;
    using System.Net;
    using System.Net.Http;
    using System.Web;
    using System.Web.Http;
    using System.Web.Http.Controllers;
    using System.Web.Http.Results;
    using webapiControl.Clases;
    using webapiControl.Database;
    using webapiControl.Models.Request;

    public class EjecutaController : ApiController
    {
        /// <summary>
        /// Takes ReporteRequest, the model the report controller also uses, but reads only
        /// oEntrada, Id_Usuario and Cve_Operacion from it.
        /// </summary>
        [HttpPost]

        public IHttpActionResult EjecutarProcesos_pUP(ReporteRequest Reportebase)
        {
            EjecutaDB EjecutaBD = new EjecutaDB();
            LogClaseObjeto cTestigo = new LogClaseObjeto();
            string Devolver = string.Empty;
            try
            {
                bool bRes = cTestigo.TestigoObjeto(Reportebase, Reportebase.oEntrada.Usuario, "Ejecuta/EjecutarProcesos_pUP");
                // If TestigoObjeto throws, this call never runs and the caller gets a 500.
                Devolver = EjecutaBD.EjecutarProcesos_pUP(Reportebase.oEntrada.Id_Ambiente, Reportebase.oEntrada.Usuario, Reportebase.oEntrada.Clave, Reportebase.oEntrada.Aplicacion, Reportebase.oEntrada.Equipo, Reportebase.oEntrada.Sesion, Reportebase.oEntrada.Pantalla, Reportebase.Id_Usuario, Reportebase.Cve_Operacion);
            }
            catch (Exception exs)
            {
                // Failures come back as plain text with status 500.
                return Content(HttpStatusCode.InternalServerError, exs.Message);
            }
            return Ok(Devolver);
        }
    }
}
