/*
 * Exposes a POST action that traces the Tipo_ColoniaRequest body through LogClaseObjeto, passes
 * its oEntrada values and Tipo_Colonia fields to Tipo_ColoniaDB.Tipo_Colonia_pUP, and returns the
 * resulting string with status 200.
 */
using System;
using System.Net;
using System.Web.Http;
using webapiControl.Clases;
using webapiControl.Database;
using webapiControl.Models.Request;

namespace webapiControl.Controllers
{
    public class Tipo_ColoniaController : ApiController
    {
        [HttpPost]
        public IHttpActionResult Tipo_Colonia_pUP([FromBody]Tipo_ColoniaRequest tipocoloniabase)
        {
            Tipo_ColoniaDB db = new Tipo_ColoniaDB();

            LogClaseObjeto objetoRequest = new LogClaseObjeto();

            String retorno = string.Empty;

            try
            {
                // A null body or null oEntrada throws here, before anything is traced or stored.
                bool testigoTabla = objetoRequest.TestigoObjeto(tipocoloniabase, tipocoloniabase.oEntrada.Usuario, "Tipo_Colonia/Tipo_Colonia_pUP");

                // oEntrada.Clave still reaches the database call, even though properties whose
                // serialized names start with Clave are left out of the trace written just above.
                retorno = db.Tipo_Colonia_pUP(tipocoloniabase.oEntrada.Id_Ambiente, tipocoloniabase.oEntrada.Usuario, tipocoloniabase.oEntrada.Clave, tipocoloniabase.oEntrada.Aplicacion, tipocoloniabase.oEntrada.Equipo, tipocoloniabase.oEntrada.Sesion, tipocoloniabase.oEntrada.Pantalla, tipocoloniabase.Id_Usuario, tipocoloniabase.Cve_Operacion, tipocoloniabase.Id_TipoColonia, tipocoloniabase.Desc_TipoColonia, tipocoloniabase.Abrev_TipoColonia);
            }
            catch (Exception ex)
            {
                // Callers can tell success from failure by the status code: failures come back
                // as 500 with text in the body.
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }

            return Ok(retorno);
        }
    }
}
