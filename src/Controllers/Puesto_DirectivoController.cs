/*
 * Exposes one POST action for board positions. The request is handed to TestigoObjeto, then its
 * id, description and abbreviation go with the session values to a database helper, whose string
 * becomes the response.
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

    public class Puesto_DirectivoController : ApiController
    {
        [HttpPost]

        public IHttpActionResult Puesto_Directivo_pUP(webapiControl.Models.Request.Puesto_DirectivoRequest Puesto_Directivobase)
        {
            Puesto_DirectivoDB Puesto_DirectivoBD = new Puesto_DirectivoDB();
            LogClaseObjeto cTestigo = new LogClaseObjeto();
            string Devolver = string.Empty;
            try
            {
                bool bRes = cTestigo.TestigoObjeto(Puesto_Directivobase, Puesto_Directivobase.oEntrada.Usuario, "Puesto_Directivo/Puesto_Directivo_pUP");
                // Cve_Operacion travels with the position fields, and the controller does not
                // branch on it, so what the operation does depends on the helper.
                Devolver = Puesto_DirectivoBD.Puesto_Directivo_pUP(Puesto_Directivobase.oEntrada.Id_Ambiente, Puesto_Directivobase.oEntrada.Usuario, Puesto_Directivobase.oEntrada.Clave, Puesto_Directivobase.oEntrada.Aplicacion, Puesto_Directivobase.oEntrada.Equipo, Puesto_Directivobase.oEntrada.Sesion, Puesto_Directivobase.oEntrada.Pantalla, Puesto_Directivobase.Id_Usuario, Puesto_Directivobase.Cve_Operacion, Puesto_Directivobase.Id_PuestoDirectivo, Puesto_Directivobase.Desc_PuestoDirectivo, Puesto_Directivobase.Abrev_PuestoDirectivo);
            }
            catch (Exception exs)
            {
                // Errors are returned as text with HTTP 500.
                return Content(HttpStatusCode.InternalServerError, exs.Message);
            }
            // Reached only when neither call threw, and returns status 200.
            return Ok(Devolver);
        }
    }
}
