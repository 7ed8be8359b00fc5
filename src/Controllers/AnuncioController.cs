/*
 * Exposes two POST actions over the same AnuncioRequest type. One forwards the full advertisement
 * content to AnuncioDB.Anuncio_pUP; the other forwards only identifiers to AnuncioVisto_pUP. Both
 * record the request with TestigoObjeto before the database call and map any exception to a 500
 * with its message.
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
    public class AnuncioController : ApiController
    {
        [HttpPost]
        public IHttpActionResult Anuncio_pUP(Models.Request.AnuncioRequest anunciobase)
        {
            AnuncioDB lAnuncioDB = new AnuncioDB();
            LogClaseObjeto log = new LogClaseObjeto();
            string ldata = string.Empty;
            try
            {
                //utilizo bSerializa en caso de hacer el testigo del objeto
                bool bSerializa = log.TestigoObjeto<AnuncioRequest>(anunciobase, anunciobase.oEntrada.Usuario, "Anuncio/Anuncio_pUP");
                // FEV_Anuncio, FSV_Anuncio, the contact fields and Bit_AnuncioExterno are
                // forwarded unchanged. This action performs no validation, so any rejection of a
                // value must come from AnuncioDB or below.
                ldata = lAnuncioDB.Anuncio_pUP(anunciobase.oEntrada.Id_Ambiente, anunciobase.oEntrada.Usuario, anunciobase.oEntrada.Clave, anunciobase.oEntrada.Aplicacion, anunciobase.oEntrada.Equipo, anunciobase.oEntrada.Sesion, anunciobase.oEntrada.Pantalla, anunciobase.Id_Usuario, anunciobase.Cve_Operacion, anunciobase.Id_Anuncio, anunciobase.Id_Colonia, anunciobase.Id_Residente, anunciobase.Id_Categoria, anunciobase.Titulo_Anuncio, anunciobase.Desc_Anuncio, anunciobase.PiePagina_Anuncio, anunciobase.FEV_Anuncio, anunciobase.FSV_Anuncio, anunciobase.Telefono_Contacto, anunciobase.eMail_Contacto, anunciobase.Bit_AnuncioExterno, anunciobase.Archivos_IMG);
            }
            catch (Exception e)
            {
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            return Ok(ldata);
        }

        [HttpPost]
        public IHttpActionResult AnuncioVisto_pUP(Models.Request.AnuncioRequest anunciobase)
        {
            AnuncioDB lAnuncioDB = new AnuncioDB();
            LogClaseObjeto log = new LogClaseObjeto();
            string ldata = string.Empty;
            try
            {
                //utilizo bSerializa en caso de hacer el testigo del objeto
                bool bSerializa = log.TestigoObjeto<AnuncioRequest>(anunciobase, anunciobase.oEntrada.Usuario, "Anuncio/AnuncioVisto_pUP");
                // A client posts the same AnuncioRequest shape here, but only the session fields,
                // Id_Usuario, Cve_Operacion, Id_Anuncio and Id_Colonia are used. Title, text and
                // image fields are ignored.
                ldata = lAnuncioDB.AnuncioVisto_pUP(anunciobase.oEntrada.Id_Ambiente, anunciobase.oEntrada.Usuario, anunciobase.oEntrada.Clave, anunciobase.oEntrada.Aplicacion, anunciobase.oEntrada.Equipo, anunciobase.oEntrada.Sesion, anunciobase.oEntrada.Pantalla, anunciobase.Id_Usuario, anunciobase.Cve_Operacion, anunciobase.Id_Anuncio, anunciobase.Id_Colonia);
            }
            catch (Exception e)
            {
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            return Ok(ldata);
        }
    }
}
