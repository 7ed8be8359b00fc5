/*
 * Forwards two kinds of POST request to a mail-related database helper and returns its string
 * result. Each action hands the request to TestigoObjeto with its own tag before the database
 * call. An exception in either step yields status 500 with the exception message.
 */
namespace webapiControl.Controllers
{
    using System;
    using System.Net;
    using System.Net.Http;
    using System.Web;
    using System.Web.Http;
    using System.Web.Http.Controllers;
    using System.Web.Http.Results;
    using webapiControl.Clases;
    using webapiControl.Database;
    using webapiControl.Models.Request;

    public class CorreoController : ApiController
    {
        /// <summary>
        /// Takes only the session envelope, cnxSesionRequest, so just the seven oEntrada values are
        /// forwarded.
        /// </summary>
        [HttpPost]

        public IHttpActionResult ConsultaDataTable_pUP(webapiControl.Models.Request.cnxSesionRequest cnxsesion)
        {
            CorreoDB CorreoBD = new CorreoDB();
            LogClaseObjeto cTestigo = new LogClaseObjeto();
            string Devolver = string.Empty;
            try
            {
                bool bRes = cTestigo.TestigoObjeto(cnxsesion, cnxsesion.oEntrada.Usuario, "Correo/ConsultaDataTable_pUP");
                Devolver = CorreoBD.ConsultaDataTable_pUP(cnxsesion.oEntrada.Id_Ambiente, cnxsesion.oEntrada.Usuario, cnxsesion.oEntrada.Clave, cnxsesion.oEntrada.Aplicacion, cnxsesion.oEntrada.Equipo, cnxsesion.oEntrada.Sesion, cnxsesion.oEntrada.Pantalla);
            }
            catch (Exception exs)
            {
                return Content(HttpStatusCode.InternalServerError, exs.Message);
            }
            return Ok(Devolver);
        }

        /// <summary>
        /// The action is named AdmCorreo, but the helper method it calls is
        /// AdministracionCorreos_pUP. The tag given to TestigoObjeto follows the action name.
        /// </summary>
        [HttpPost]

        public IHttpActionResult AdmCorreo(CorreoRequest ocorreo)
        {
            CorreoDB CorreoBD = new CorreoDB();
            LogClaseObjeto cTestigo = new LogClaseObjeto();
            string Devolver = string.Empty;
            try
            {
                // Logging happens before the call. A missing oEntrada throws here, and the caller
                // receives the exception message with status 500.
                bool bRes = cTestigo.TestigoObjeto(ocorreo, ocorreo.oEntrada.Usuario, "Correo/AdmCorreo");
                // After the oEntrada values come the operation fields: mail type, eMail, GUID and
                // ListaCampos. This controller passes them through without checking them.
                Devolver = CorreoBD.AdministracionCorreos_pUP(ocorreo.oEntrada.Id_Ambiente, ocorreo.oEntrada.Usuario, ocorreo.oEntrada.Clave, ocorreo.oEntrada.Aplicacion, ocorreo.oEntrada.Equipo, ocorreo.oEntrada.Sesion, ocorreo.oEntrada.Pantalla, ocorreo.Id_Usuario, ocorreo.Cve_Operacion, ocorreo.Id_Cnsc_TipoCorreo, ocorreo.eMail, ocorreo.GUID, ocorreo.ListaCampos);
            }
            catch (Exception exs)
            {
                return Content(HttpStatusCode.InternalServerError, exs.Message);
            }
            // Status 200 with the helper's string, unchanged.
            return Ok(Devolver);
        }


    }
}
