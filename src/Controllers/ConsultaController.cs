/*
 * Exposes two POST actions that share one request model and pass its fields to a database helper,
 * answering with that helper's string and status 200. Each action builds a new helper and a new
 * recorder object. It first hands the whole request, the user from oEntrada and a
 * controller/action tag to TestigoObjeto, then calls the matching helper method. Both calls share
 * one try block, so a throw from either one ends in a 500 response carrying the exception message.
 * That includes a null request or a null oEntrada.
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

    public class ConsultaController : ApiController
    {
        /// <summary>
        /// Only POST requests reach this action, and the body binds to ConsultaRequest.
        /// </summary>
        [HttpPost]

        public IHttpActionResult Consulta_pUP(webapiControl.Models.Request.ConsultaRequest consultabase)
        {
            // The helper and recorder are created per call, so nothing carries over between
            // requests.
            ConsultaDB ConsultaBD = new ConsultaDB();
            LogClaseObjeto cTestigo = new LogClaseObjeto();
            string Devolver = string.Empty;
            try
            {
                bool bRes = cTestigo.TestigoObjeto(consultabase, consultabase.oEntrada.Usuario, "Consulta/Consulta_pUP");
                // Arguments are positional. The seven oEntrada values come first, always in the
                // same order, followed by the query filters. A reordering, or a swap of two values
                // of the same type, still compiles but sends the wrong data.
                Devolver = ConsultaBD.Consulta_pUP(consultabase.oEntrada.Id_Ambiente, consultabase.oEntrada.Usuario, consultabase.oEntrada.Clave, consultabase.oEntrada.Aplicacion, consultabase.oEntrada.Equipo, consultabase.oEntrada.Sesion, consultabase.oEntrada.Pantalla, consultabase.Id_Usuario, consultabase.Cve_Operacion, consultabase.Id_Colonia, consultabase.Id_Residente, consultabase.Fecha_Inicial, consultabase.Fecha_Final, consultabase.Id_TipoCita, consultabase.Id_TipoCargo, consultabase.Id_TipoAbono, consultabase.Bit_CajaChica);
            }
            catch (Exception exs)
            {
                // Any failure, including in logging, becomes the response text with status 500,
                // so callers can tell an error from data by status code.
                return Content(HttpStatusCode.InternalServerError, exs.Message);
            }
            return Ok(Devolver);
        }

        /// <summary>
        /// Takes the same model as Consulta_pUP but forwards only the oEntrada values, Id_Usuario
        /// and Cve_Operacion. Its date, filter and Bit_CajaChica fields are ignored here.
        /// </summary>
        [HttpPost]

        public IHttpActionResult ContadoresPortal_pUP(webapiControl.Models.Request.ConsultaRequest consultabase)
        {
            ConsultaDB ConsultaBD = new ConsultaDB();
            LogClaseObjeto cTestigo = new LogClaseObjeto();
            string Devolver = string.Empty;
            try
            {
                bool bRes = cTestigo.TestigoObjeto(consultabase, consultabase.oEntrada.Usuario, "Consulta/ContadoresPortal_pUP");
                Devolver = ConsultaBD.ContadoresPortal_pUP(consultabase.oEntrada.Id_Ambiente, consultabase.oEntrada.Usuario, consultabase.oEntrada.Clave, consultabase.oEntrada.Aplicacion, consultabase.oEntrada.Equipo, consultabase.oEntrada.Sesion, consultabase.oEntrada.Pantalla, consultabase.Id_Usuario, consultabase.Cve_Operacion);
            }
            catch (Exception exs)
            {
                // Same error path as Consulta_pUP: the message text with status 500.
                return Content(HttpStatusCode.InternalServerError, exs.Message);
            }
            return Ok(Devolver);
        }


    }
}
