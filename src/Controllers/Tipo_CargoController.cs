/*
 * Exposes one POST action for charge types. The request is first given to TestigoObjeto, then to a
 * database helper whose string is returned. Any exception yields status 500 with its message.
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

    public class Tipo_CargoController : ApiController
    {
        /// <summary>
        /// Only POST matches, with the body bound to Tipo_CargoRequest.
        /// </summary>
        [HttpPost]

        public IHttpActionResult Tipo_Cargo_pUP(Tipo_CargoRequest tipocargobase)
        {
            Tipo_CargoDB Tipo_CargoBD = new Tipo_CargoDB();
            LogClaseObjeto cTestigo = new LogClaseObjeto();
            string Devolver = string.Empty;
            try
            {
                bool bRes = cTestigo.TestigoObjeto(tipocargobase, tipocargobase.oEntrada.Usuario, "Tipo_Cargo/Tipo_Cargo_pUP");
                // Matches the payment-type call except for Bit_Aut, which goes last after the
                // abbreviation.
                Devolver = Tipo_CargoBD.Tipo_Cargo_pUP(tipocargobase.oEntrada.Id_Ambiente, tipocargobase.oEntrada.Usuario, tipocargobase.oEntrada.Clave, tipocargobase.oEntrada.Aplicacion, tipocargobase.oEntrada.Equipo, tipocargobase.oEntrada.Sesion, tipocargobase.oEntrada.Pantalla, tipocargobase.Id_Usuario, tipocargobase.Cve_Operacion, tipocargobase.Id_TipoCargo, tipocargobase.Desc_TipoCargo, tipocargobase.Abrev_TipoCargo, tipocargobase.Bit_Aut);
            }
            catch (Exception exs)
            {
                // The error message is returned with HTTP 500.
                return Content(HttpStatusCode.InternalServerError, exs.Message);
            }
            // Reached only when neither call threw.
            return Ok(Devolver);
        }
    }
}
