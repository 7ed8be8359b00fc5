/*
 * Handles one POST action for board-member records. The request is given to TestigoObjeto, then
 * its fields go to a database helper, and the helper's string is returned. Errors come back as
 * status 500 with the message.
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

    public class Mesa_DirectivaController : ApiController
    {
        [HttpPost]

        public IHttpActionResult Mesa_Directiva_pUP(webapiControl.Models.Request.Mesa_DirectivaRequest Mesa_Directivabase)
        {
            // A new helper is built for each call, so no state is shared between requests.
            Mesa_DirectivaDB Mesa_DirectivaBD = new Mesa_DirectivaDB();
            LogClaseObjeto cTestigo = new LogClaseObjeto();
            string Devolver = string.Empty;
            try
            {
                bool bRes = cTestigo.TestigoObjeto(Mesa_Directivabase, Mesa_Directivabase.oEntrada.Usuario, "Mesa_Directiva/Mesa_Directiva_pUP");
                // Id_PuestoDirectivo and Id_Colonia come before the person's name, phones, eMail
                // and images. The controller checks none of them, so the helper receives whatever
                // the client sent.
                Devolver = Mesa_DirectivaBD.Mesa_Directiva_pUP(Mesa_Directivabase.oEntrada.Id_Ambiente, Mesa_Directivabase.oEntrada.Usuario, Mesa_Directivabase.oEntrada.Clave, Mesa_Directivabase.oEntrada.Aplicacion, Mesa_Directivabase.oEntrada.Equipo, Mesa_Directivabase.oEntrada.Sesion, Mesa_Directivabase.oEntrada.Pantalla, Mesa_Directivabase.Id_Usuario, Mesa_Directivabase.Cve_Operacion, Mesa_Directivabase.Id_PuestoDirectivo, Mesa_Directivabase.Id_Colonia, Mesa_Directivabase.Nombre_Completo, Mesa_Directivabase.Telefono_Fijo, Mesa_Directivabase.Telefono_Celular, Mesa_Directivabase.eMail, Mesa_Directivabase.Archivos_IMG);
            }
            catch (Exception exs)
            {
                // The failure text is returned with status 500.
                return Content(HttpStatusCode.InternalServerError, exs.Message);
            }
            // Status 200 with the helper's string.
            return Ok(Devolver);
        }
    }
}
