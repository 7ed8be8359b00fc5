/*
 * Exposes one POST action that records the incoming AbonoRequest with TestigoObjeto and then
 * passes its fields to AbonoDB, returning that layer's string. The session block under oEntrada
 * and the movement fields travel together as one long positional argument list.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;

using webapiControl.Clases;
using webapiControl.Database;
using webapiControl.Models.Request;


namespace webapiControl.Controllers
{
    public class AbonoController : ApiController
    {
        [HttpPost]
        public IHttpActionResult Abono_pUP(Models.Request.AbonoRequest abonobase)
        {
            AbonoDB lAbonoDB = new AbonoDB();
            LogClaseObjeto log = new LogClaseObjeto();
            string ldata = string.Empty;
            try
            {
                //utilizo bSerializa en caso de hacer el testigo del objeto
                bool bSerializa = log.TestigoObjeto<AbonoRequest>(abonobase, abonobase.oEntrada.Usuario, "Abono/Abono_pUP");
                // Arguments are positional, so their order must match AbonoDB.Abono_pUP. Both
                // Id_Cnsc_Abono and Id_Cnsc_Cargo are sent, together with the charge amount, the
                // paid flag and the payment amount.
                ldata = lAbonoDB.Abono_pUP(abonobase.oEntrada.Id_Ambiente, abonobase.oEntrada.Usuario, abonobase.oEntrada.Clave, abonobase.oEntrada.Aplicacion, abonobase.oEntrada.Equipo, abonobase.oEntrada.Sesion, abonobase.oEntrada.Pantalla, abonobase.Id_Usuario, abonobase.Cve_Operacion, abonobase.Id_Cnsc_Abono, abonobase.Id_Cnsc_Cargo, abonobase.Id_Colonia, abonobase.Id_Residencia, abonobase.Fec_Movimiento, abonobase.Id_TipoCargo, abonobase.Imp_Cargo, abonobase.Bit_Pagado, abonobase.Fec_pago, abonobase.Id_Abono_Stat, abonobase.Id_TipoPago, abonobase.Imp_Abono, abonobase.Referencia, abonobase.Observaciones, abonobase.Archivos_IMG);
            }
            catch (Exception e)
            {
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            return Ok(ldata);
        }
    }
}
