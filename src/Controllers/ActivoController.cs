/*
 * Exposes one POST action that records an ActivoRequest and forwards its session block and asset
 * fields to ActivoDB.Activo_pUP. It returns the resulting string with 200, or an exception message
 * with 500.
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
    public class ActivoController : ApiController
    {
        [HttpPost]
        public IHttpActionResult Activo_pUP(Models.Request.ActivoRequest activobase)
        {
            ActivoDB lActivoDB = new ActivoDB();
            LogClaseObjeto log = new LogClaseObjeto();
            string ldata = string.Empty;
            try
            {
                //utilizo bSerializa en caso de hacer el testigo del objeto
                bool bSerializa = log.TestigoObjeto<ActivoRequest>(activobase, activobase.oEntrada.Usuario, "Activo/Activo_pUP");
                // Cve_Operacion is passed through untouched, since this action does not branch on
                // it. Archivos_IMG is forwarded as-is as the final argument.
                ldata = lActivoDB.Activo_pUP(activobase.oEntrada.Id_Ambiente, activobase.oEntrada.Usuario, activobase.oEntrada.Clave, activobase.oEntrada.Aplicacion, activobase.oEntrada.Equipo, activobase.oEntrada.Sesion, activobase.oEntrada.Pantalla, activobase.Id_Usuario, activobase.Cve_Operacion, activobase.Id_Activo, activobase.Id_Colonia, activobase.Desc_Activo, activobase.Archivos_IMG);
            }
            catch (Exception e)
            {
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            return Ok(ldata);
        }
    }
}
