/*
 * Exposes a POST action that traces the incoming Tipo_CitaRequest through LogClaseObjeto, forwards
 * its oEntrada values and its own fields to Tipo_CitaDB.Tipo_Cita_pUP, and returns that string
 * with status 200.
 */
using System;
using System.Net;
using System.Web.Http;
using webapiControl.Clases;
using webapiControl.Database;
using webapiControl.Models.Request;

namespace webapiControl.Controllers
{
    public class Tipo_CitaController : ApiController
    {
        [HttpPost]
        public IHttpActionResult Tipo_Cita_pUP([FromBody]Tipo_CitaRequest tipocitabase)
        {
            Tipo_CitaDB db = new Tipo_CitaDB();

            LogClaseObjeto objetoRequest = new LogClaseObjeto();

            String retorno = string.Empty;

            try
            {
                // The database call runs whatever TestigoObjeto returns; a tracing failure caught
                // inside it comes back as false and does not stop the request.
                bool testigoTabla = objetoRequest.TestigoObjeto(tipocitabase, tipocitabase.oEntrada.Usuario, "Tipo_Cita/Tipo_Cita_pUP");

                // Arguments are positional: the seven oEntrada values, then Id_Usuario,
                // Cve_Operacion, and the Tipo_Cita fields ending with Cant_Dias_Vig.
                retorno = db.Tipo_Cita_pUP(tipocitabase.oEntrada.Id_Ambiente, tipocitabase.oEntrada.Usuario, tipocitabase.oEntrada.Clave, tipocitabase.oEntrada.Aplicacion, tipocitabase.oEntrada.Equipo, tipocitabase.oEntrada.Sesion, tipocitabase.oEntrada.Pantalla, tipocitabase.Id_Usuario, tipocitabase.Cve_Operacion, tipocitabase.Id_TipoCita, tipocitabase.Desc_TipoCita, tipocitabase.Abrev_TipoCita, tipocitabase.Cant_Dias_Vig);
            }
            catch (Exception ex)
            {
                // Any failure, including a null body or null oEntrada, is sent back as the message
                // text with a 500 status.
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }

            return Ok(retorno);
        }
    }
}
