/*
 * Takes resident data in one POST action. The request is handed to TestigoObjeto, and all its
 * fields are then forwarded to the resident database helper, whose string is returned. A failure
 * in either call gives status 500 with the message.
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

    public class ResidenteController : ApiController
    {
        [HttpPost]

        public IHttpActionResult Residente_pUP(webapiControl.Models.Request.ResidenteRequest residentebase)
        {
            ResidenteDB ResidenteBD = new ResidenteDB();
            LogClaseObjeto cTestigo = new LogClaseObjeto();
            string Devolver = string.Empty;
            try
            {
                bool bRes = cTestigo.TestigoObjeto(residentebase, residentebase.oEntrada.Usuario, "Residente/Residente_pUP");
                // The residence fields (description, code, id) come before the resident id, login,
                // key, name, contact data, images, Bit_Renta and Bit_Datos. The order must match
                // the helper's parameters one by one.
                Devolver = ResidenteBD.Residente_pUP(residentebase.oEntrada.Id_Ambiente, residentebase.oEntrada.Usuario, residentebase.oEntrada.Clave, residentebase.oEntrada.Aplicacion, residentebase.oEntrada.Equipo, residentebase.oEntrada.Sesion, residentebase.oEntrada.Pantalla, residentebase.Id_Usuario, residentebase.Cve_Operacion, residentebase.Desc_Residencia, residentebase.Codigo_Residencia, residentebase.Id_Residencia, residentebase.Id_Residente, residentebase.Login_Usuario, residentebase.Clave_Usuario, residentebase.Nombre, residentebase.Ap_Paterno, residentebase.Ap_Materno, residentebase.email, residentebase.Telefono_Fijo, residentebase.Telefono_Celular, residentebase.Archivos_IMG, residentebase.Bit_Renta, residentebase.Bit_Datos);
            }
            catch (Exception exs)
            {
                // Errors are returned as text with HTTP 500.
                return Content(HttpStatusCode.InternalServerError, exs.Message);
            }
            // Reached only when both calls finished.
            return Ok(Devolver);
        }
    }
}
