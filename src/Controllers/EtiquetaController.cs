/*
 * Exposes one POST action for label records. The request is first given to TestigoObjeto, then its
 * fields go to the label database helper, and the helper's string becomes the response body.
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

    public class EtiquetaController : ApiController
    {
        [HttpPost]

        public IHttpActionResult Etiqueta_pUP(webapiControl.Models.Request.EtiquetaRequest etiquetabase)
        {
            EtiquetaDB EtiquetaBD = new EtiquetaDB();
            LogClaseObjeto cTestigo = new LogClaseObjeto();
            string Devolver = string.Empty;
            try
            {
                bool bRes = cTestigo.TestigoObjeto(etiquetabase, etiquetabase.oEntrada.Usuario, "Etiqueta/Etiqueta_pUP");
                // Cve_Operacion is sent along with the label fields: category, id, description,
                // abbreviation, colour and images. The controller does not branch on it, so what
                // happens depends on the helper.
                Devolver = EtiquetaBD.Etiqueta_pUP(etiquetabase.oEntrada.Id_Ambiente, etiquetabase.oEntrada.Usuario, etiquetabase.oEntrada.Clave, etiquetabase.oEntrada.Aplicacion, etiquetabase.oEntrada.Equipo, etiquetabase.oEntrada.Sesion, etiquetabase.oEntrada.Pantalla, etiquetabase.Id_Usuario, etiquetabase.Cve_Operacion, etiquetabase.Id_Categoria, etiquetabase.Id_Etiqueta, etiquetabase.Desc_Etiqueta, etiquetabase.Abrev_Etiqueta, etiquetabase.Color_Etiqueta, etiquetabase.Archivos_IMG);
            }
            catch (Exception exs)
            {
                // The failure text is sent with status 500.
                return Content(HttpStatusCode.InternalServerError, exs.Message);
            }
            // Status 200 with the helper's string, unchanged.
            return Ok(Devolver);
        }
    }
}
