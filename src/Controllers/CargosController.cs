/*
 * Exposes one POST action that records a CargosRequest and forwards its fields to
 * CargosDB.Cargos_pUP, returning its string with 200.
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
    public class CargosController : ApiController
    {
        [HttpPost]
        public IHttpActionResult Cargos_pUP(Models.Request.CargosRequest cargosbase)
        {
            CargosDB lCargosDB = new CargosDB();
            LogClaseObjeto log = new LogClaseObjeto();
            // ldata is only returned after a successful DB call, because the catch returns on its
            // own path.
            string ldata = string.Empty;
            try
            {
                //utilizo bSerializa en caso de hacer el testigo del objeto
                bool bSerializa = log.TestigoObjeto<CargosRequest>(cargosbase, cargosbase.oEntrada.Usuario, "Cargos/Cargos_pUP");
                // The list matches AbonoController's from Id_Cnsc_Cargo through Fec_pago, and
                // again from Referencia on. Where Abono has Id_Abono_Stat, Id_TipoPago and
                // Imp_Abono, this list has Bit_CajaChica instead, so the two DB signatures must be
                // edited independently.
                ldata = lCargosDB.Cargos_pUP(cargosbase.oEntrada.Id_Ambiente, cargosbase.oEntrada.Usuario, cargosbase.oEntrada.Clave, cargosbase.oEntrada.Aplicacion, cargosbase.oEntrada.Equipo, cargosbase.oEntrada.Sesion, cargosbase.oEntrada.Pantalla, cargosbase.Id_Usuario, cargosbase.Cve_Operacion, cargosbase.Id_Cnsc_Cargo, cargosbase.Id_Colonia, cargosbase.Id_Residencia, cargosbase.Fec_Movimiento, cargosbase.Id_TipoCargo, cargosbase.Imp_Cargo, cargosbase.Bit_Pagado, cargosbase.Fec_pago, cargosbase.Bit_CajaChica, cargosbase.Referencia, cargosbase.Observaciones, cargosbase.Archivos_IMG);
            }
            catch (Exception e)
            {
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            return Ok(ldata);
        }
    }
}
