/*
 * Exposes one POST action that records an ArchivoRequest and forwards its file metadata to
 * ArchivoDB.Archivo_pUP, returning that method's string.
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
    public class ArchivoController : ApiController
    {
        [HttpPost]
        public IHttpActionResult Archivo_pUP(Models.Request.ArchivoRequest archivobase)
        {
            ArchivoDB lArchivoDB = new ArchivoDB();
            LogClaseObjeto log = new LogClaseObjeto();
            string ldata = string.Empty;
            try
            {
                //utilizo bSerializa en caso de hacer el testigo del objeto
                bool bSerializa = log.TestigoObjeto<ArchivoRequest>(archivobase, archivobase.oEntrada.Usuario, "Archivo/Archivo_pUP");
                // Only metadata travels here: name, path, the three flags Bit_PDF, Bit_XML and
                // Bit_Imagen, and Id_Archivo_GD. No file content is read or written by this
                // action. The flags are passed as separate values, so nothing here stops a request
                // from setting more than one.
                ldata = lArchivoDB.Archivo_pUP(archivobase.oEntrada.Id_Ambiente, archivobase.oEntrada.Usuario, archivobase.oEntrada.Clave, archivobase.oEntrada.Aplicacion, archivobase.oEntrada.Equipo, archivobase.oEntrada.Sesion, archivobase.oEntrada.Pantalla, archivobase.Id_Usuario, archivobase.Cve_Operacion, archivobase.Id_Archivo, archivobase.Nom_Archivo, archivobase.Ruta_Archivo, archivobase.Bit_PDF, archivobase.Bit_XML, archivobase.Bit_Imagen, archivobase.Id_Archivo_GD);
            }
            catch (Exception e)
            {
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            return Ok(ldata);
        }
    }
}
