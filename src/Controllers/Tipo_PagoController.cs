/*
 * Exposes a POST action that traces the Tipo_PagoRequest body, hands its oEntrada values and
 * Tipo_Pago fields to Tipo_PagoDB.Tipo_Pago_pUP, and returns that method's string with status 200.
 */
using System;
using System.Net;
using System.Web.Http;
using webapiControl.Clases;
using webapiControl.Database;
using webapiControl.Models.Request;

namespace webapiControl.Controllers
{
    public class Tipo_PagoController : ApiController
    {
        [HttpPost]
        public IHttpActionResult Tipo_Pago_pUP([FromBody]Tipo_PagoRequest tipopagobase)
        {
            Tipo_PagoDB db = new Tipo_PagoDB();

            LogClaseObjeto objetoRequest = new LogClaseObjeto();

            String retorno = string.Empty;

            try
            {
                // The trace is written before the database call, so a request is traced even when
                // the call that follows fails.
                bool testigoTabla = objetoRequest.TestigoObjeto(tipopagobase, tipopagobase.oEntrada.Usuario, "Tipo_Pago/Tipo_Pago_pUP");

                // The order here must follow Tipo_Pago_pUP's parameter list: the seven oEntrada
                // values first, then Id_Usuario, Cve_Operacion, Id_TipoPago, Desc_TipoPago and
                // Abrev_TipoPago.
                retorno = db.Tipo_Pago_pUP(tipopagobase.oEntrada.Id_Ambiente, tipopagobase.oEntrada.Usuario, tipopagobase.oEntrada.Clave, tipopagobase.oEntrada.Aplicacion, tipopagobase.oEntrada.Equipo, tipopagobase.oEntrada.Sesion, tipopagobase.oEntrada.Pantalla, tipopagobase.Id_Usuario, tipopagobase.Cve_Operacion, tipopagobase.Id_TipoPago, tipopagobase.Desc_TipoPago, tipopagobase.Abrev_TipoPago);
            }
            catch (Exception ex)
            {
                // Exceptions are returned as their message inside a 500 response.
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }

            return Ok(retorno);
        }
    }
}
