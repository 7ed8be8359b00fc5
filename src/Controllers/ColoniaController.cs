/*
 * Exposes one POST action that records a ColoniaRequest and forwards the colonia's descriptive
 * fields to ColoniaDB.Colonia_pUP, returning that layer's string.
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
    public class ColoniaController : ApiController
    {
        [HttpPost]
        public IHttpActionResult Colonia_pUP(Models.Request.ColoniaRequest coloniabase)
        {
            // Both helper objects are built before the try, so a failure while constructing them
            // is not caught here and does not produce the 500 below.
            ColoniaDB lColoniaDB = new ColoniaDB();
            LogClaseObjeto log = new LogClaseObjeto();
            string ldata = string.Empty;
            try
            {
                //utilizo bSerializa en caso de hacer el testigo del objeto
                bool bSerializa = log.TestigoObjeto<ColoniaRequest>(coloniabase, coloniabase.oEntrada.Usuario, "Colonia/Colonia_pUP");
                // Ciudad_Colonia and Estado_Colonia come before Imp_Inicial, and CP_Colonia comes
                // after it. Keep this order in step with ColoniaDB, since a swap would only be
                // caught if the types differ.
                ldata = lColoniaDB.Colonia_pUP(coloniabase.oEntrada.Id_Ambiente, coloniabase.oEntrada.Usuario, coloniabase.oEntrada.Clave, coloniabase.oEntrada.Aplicacion, coloniabase.oEntrada.Equipo, coloniabase.oEntrada.Sesion, coloniabase.oEntrada.Pantalla, coloniabase.Id_Usuario, coloniabase.Cve_Operacion, coloniabase.Id_Colonia, coloniabase.Id_TipoColonia, coloniabase.Nom_Colonia, coloniabase.Desc_Colonia, coloniabase.Ciudad_Colonia, coloniabase.Estado_Colonia, coloniabase.Imp_Inicial, coloniabase.CP_Colonia, coloniabase.Archivos_IMG);
            }
            catch (Exception e)
            {
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            return Ok(ldata);
        }
    }
}
