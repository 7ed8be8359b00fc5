/*
 * Exposes one POST action for payment types. The request is handed to TestigoObjeto, and its id,
 * description and abbreviation then go to a database helper whose string is returned.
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

    public class Tipo_AbonoController : ApiController
    {
        /// <summary>
        /// Only POST matches, with the body bound to Tipo_AbonoRequest.
        /// </summary>
        [HttpPost]

        public IHttpActionResult Tipo_Abono_pUP(Tipo_AbonoRequest tipoabonobase)
        {
            Tipo_AbonoDB Tipo_AbonoBD = new Tipo_AbonoDB();
            LogClaseObjeto cTestigo = new LogClaseObjeto();
            string Devolver = string.Empty;
            try
            {
                bool bRes = cTestigo.TestigoObjeto(tipoabonobase, tipoabonobase.oEntrada.Usuario, "Tipo_Abono/Tipo_Abono_pUP");
                // If TestigoObjeto throws, this call is skipped and the caller gets a 500.
                Devolver = Tipo_AbonoBD.Tipo_Abono_pUP(tipoabonobase.oEntrada.Id_Ambiente, tipoabonobase.oEntrada.Usuario, tipoabonobase.oEntrada.Clave, tipoabonobase.oEntrada.Aplicacion, tipoabonobase.oEntrada.Equipo, tipoabonobase.oEntrada.Sesion, tipoabonobase.oEntrada.Pantalla, tipoabonobase.Id_Usuario, tipoabonobase.Cve_Operacion, tipoabonobase.Id_TipoAbono, tipoabonobase.Desc_TipoAbono, tipoabonobase.Abrev_TipoAbono);
            }
            catch (Exception exs)
            {
                // Exceptions are returned as status-500 text.
                return Content(HttpStatusCode.InternalServerError, exs.Message);
            }
            // Status 200 with the helper's string.
            return Ok(Devolver);
        }
    }
}
