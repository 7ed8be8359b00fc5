/*
 * Takes incident data in one POST action. The request goes first to TestigoObjeto, then to the
 * incident database helper, whose string is returned with status 200. Any exception yields status
 * 500 with its message.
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

    public class IncidenteController : ApiController
    {
        [HttpPost]

        public IHttpActionResult Incidente_pUP(webapiControl.Models.Request.IncidenteRequest incidentebase)
        {
            IncidenteDB IncidenteBD = new IncidenteDB();
            LogClaseObjeto cTestigo = new LogClaseObjeto();
            string Devolver = string.Empty;
            try
            {
                bool bRes = cTestigo.TestigoObjeto(incidentebase, incidentebase.oEntrada.Usuario, "Incidente/Incidente_pUP");
                // FEV_Incidente and FSV_Incidente sit between the footer text and Archivos_IMG.
                // Like every argument here, their position must match the helper's signature.
                Devolver = IncidenteBD.Incidente_pUP(incidentebase.oEntrada.Id_Ambiente, incidentebase.oEntrada.Usuario, incidentebase.oEntrada.Clave, incidentebase.oEntrada.Aplicacion, incidentebase.oEntrada.Equipo, incidentebase.oEntrada.Sesion, incidentebase.oEntrada.Pantalla, incidentebase.Id_Usuario, incidentebase.Cve_Operacion, incidentebase.Id_Incidente, incidentebase.Id_Colonia, incidentebase.Id_Residente, incidentebase.Titulo_Incidente, incidentebase.Desc_Incidente, incidentebase.PiePagina_Incidente, incidentebase.FEV_Incidente, incidentebase.FSV_Incidente, incidentebase.Archivos_IMG);
            }
            catch (Exception exs)
            {
                // Every exception becomes a 500 response carrying the message text.
                return Content(HttpStatusCode.InternalServerError, exs.Message);
            }
            // Status 200 with the helper's string.
            return Ok(Devolver);
        }
    }
}
