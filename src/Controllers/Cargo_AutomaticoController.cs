/*
 * Exposes one POST action that records a Cargo_AutomaticoRequest and hands its fields to
 * Cargo_AutomaticoDB, returning that layer's string unchanged.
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
    public class Cargo_AutomaticoController : ApiController
    {
        [HttpPost]
        public IHttpActionResult Cargo_Automatico_pUP(Models.Request.Cargo_AutomaticoRequest Cargo_Automaticobase)
        {
            Cargo_AutomaticoDB lCargo_AutomaticoDB = new Cargo_AutomaticoDB();
            LogClaseObjeto log = new LogClaseObjeto();
            string ldata = string.Empty;
            try
            {
                //utilizo bSerializa en caso de hacer el testigo del objeto
                bool bSerializa = log.TestigoObjeto<Cargo_AutomaticoRequest>(Cargo_Automaticobase, Cargo_Automaticobase.oEntrada.Usuario, "Cargo_Automatico/Cargo_Automatico_pUP");
                // The identifier Id_CargoAuto is the last argument, after Id_TipoCargo,
                // Id_FEV_Cargo, FSV_Cargo, Id_Calendario and Imp_Cargo. Cve_Operacion is forwarded
                // without inspection, so this action behaves the same for every operation code.
                ldata = lCargo_AutomaticoDB.Cargo_Automatico_pUP(Cargo_Automaticobase.oEntrada.Id_Ambiente, Cargo_Automaticobase.oEntrada.Usuario, Cargo_Automaticobase.oEntrada.Clave, Cargo_Automaticobase.oEntrada.Aplicacion, Cargo_Automaticobase.oEntrada.Equipo, Cargo_Automaticobase.oEntrada.Sesion, Cargo_Automaticobase.oEntrada.Pantalla, Cargo_Automaticobase.Id_Usuario, Cargo_Automaticobase.Cve_Operacion, Cargo_Automaticobase.Id_TipoCargo, Cargo_Automaticobase.Id_FEV_Cargo, Cargo_Automaticobase.FSV_Cargo, Cargo_Automaticobase.Id_Calendario, Cargo_Automaticobase.Imp_Cargo, Cargo_Automaticobase.Id_CargoAuto);
            }
            catch (Exception e)
            {
                // An exception thrown anywhere in the try, including inside TestigoObjeto, returns
                // a 500 and skips the database call if it has not yet run.
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            return Ok(ldata);
        }
    }
}
