/*
 * Exposes two POST actions that share AvisoRequest. Aviso_pUP forwards a notice's full content to
 * AvisoDB, while AvisoVisto_pUP forwards only the identifiers. Both record first and call second,
 * so the testigo entry exists before the database is touched.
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
    public class AvisoController : ApiController
    {
        [HttpPost]
        public IHttpActionResult Aviso_pUP(Models.Request.AvisoRequest avisobase)
        {
            AvisoDB lAvisoDB = new AvisoDB();
            LogClaseObjeto log = new LogClaseObjeto();
            string ldata = string.Empty;
            try
            {
                //utilizo bSerializa en caso de hacer el testigo del objeto
                bool bSerializa = log.TestigoObjeto<AvisoRequest>(avisobase, avisobase.oEntrada.Usuario, "Aviso/Aviso_pUP");
                // Titulo_Aviso, Desc_Aviso, PiePagina_Aviso, FEV_Aviso and FSV_Aviso follow
                // Id_Colonia in that order. The compiler checks only types, not meaning, so this
                // order must be compared with AvisoDB's signature whenever fields change.
                ldata = lAvisoDB.Aviso_pUP(avisobase.oEntrada.Id_Ambiente, avisobase.oEntrada.Usuario, avisobase.oEntrada.Clave, avisobase.oEntrada.Aplicacion, avisobase.oEntrada.Equipo, avisobase.oEntrada.Sesion, avisobase.oEntrada.Pantalla, avisobase.Id_Usuario, avisobase.Cve_Operacion, avisobase.Id_Aviso, avisobase.Id_Colonia, avisobase.Titulo_Aviso, avisobase.Desc_Aviso, avisobase.PiePagina_Aviso, avisobase.FEV_Aviso, avisobase.FSV_Aviso, avisobase.Archivos_IMG);
            }
            catch (Exception e)
            {
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            return Ok(ldata);
        }

        [HttpPost]
        public IHttpActionResult AvisoVisto_pUP(Models.Request.AvisoRequest avisobase)
        {
            AvisoDB lAvisoDB = new AvisoDB();
            LogClaseObjeto log = new LogClaseObjeto();
            string ldata = string.Empty;
            try
            {
                //utilizo bSerializa en caso de hacer el testigo del objeto
                bool bSerializa = log.TestigoObjeto<AvisoRequest>(avisobase, avisobase.oEntrada.Usuario, "Aviso/AvisoVisto_pUP");
                // Fields such as Titulo_Aviso or Archivos_IMG in the body are dropped here.
                // AvisoVisto_pUP receives only the session block, Id_Usuario, Cve_Operacion,
                // Id_Aviso and Id_Colonia.
                ldata = lAvisoDB.AvisoVisto_pUP(avisobase.oEntrada.Id_Ambiente, avisobase.oEntrada.Usuario, avisobase.oEntrada.Clave, avisobase.oEntrada.Aplicacion, avisobase.oEntrada.Equipo, avisobase.oEntrada.Sesion, avisobase.oEntrada.Pantalla, avisobase.Id_Usuario, avisobase.Cve_Operacion, avisobase.Id_Aviso, avisobase.Id_Colonia);
            }
            catch (Exception e)
            {
                // Only the exception's Message text is sent back, not its type or stack trace.
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            return Ok(ldata);
        }
    }
}
