/*
 * Exposes one POST action that records a Caja_ChicaRequest and forwards its fields to
 * Caja_ChicaDB.Caja_Chica_pUP. It answers 200 with the returned string, or 500 with an exception
 * message.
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
    public class Caja_ChicaController : ApiController
    {
        [HttpPost]
        public IHttpActionResult Caja_Chica_pUP(Models.Request.Caja_ChicaRequest Caja_Chicabase)
        {
            Caja_ChicaDB lCaja_ChicaDB = new Caja_ChicaDB();
            LogClaseObjeto log = new LogClaseObjeto();
            string ldata = string.Empty;
            try
            {
                //utilizo bSerializa en caso de hacer el testigo del objeto
                bool bSerializa = log.TestigoObjeto<Caja_ChicaRequest>(Caja_Chicabase, Caja_Chicabase.oEntrada.Usuario, "Caja_Chica/Caja_Chica_pUP");
                // Id_CajaChica comes last, after Id_FEV, FSV, Id_Periodo and Imp_Maximo, rather
                // than right after Cve_Operacion as identifiers do in most other controllers. The
                // DB signature must keep that position.
                ldata = lCaja_ChicaDB.Caja_Chica_pUP(Caja_Chicabase.oEntrada.Id_Ambiente, Caja_Chicabase.oEntrada.Usuario, Caja_Chicabase.oEntrada.Clave, Caja_Chicabase.oEntrada.Aplicacion, Caja_Chicabase.oEntrada.Equipo, Caja_Chicabase.oEntrada.Sesion, Caja_Chicabase.oEntrada.Pantalla, Caja_Chicabase.Id_Usuario, Caja_Chicabase.Cve_Operacion, Caja_Chicabase.Id_FEV, Caja_Chicabase.FSV, Caja_Chicabase.Id_Periodo, Caja_Chicabase.Imp_Maximo, Caja_Chicabase.Id_CajaChica);
            }
            catch (Exception e)
            {
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            return Ok(ldata);
        }
    }
}
