/*
 * Exposes a POST action that traces the Usuario_SistemaRequest body through LogClaseObjeto,
 * forwards its oEntrada values and user-record fields to Usuario_SistemaDB.Usuario_Sistema_pUP,
 * and returns that string with status 200.
 */
using System;
using System.Net;
using System.Web.Http;
using webapiControl.Clases;
using webapiControl.Database;
using webapiControl.Models.Request;

namespace webapiControl.Controllers
{
    public class Usuario_SistemaController : ApiController
    {
        [HttpPost]
        public IHttpActionResult Usuario_Sistema_pUP([FromBody]Usuario_SistemaRequest Usuario_Sistemabase)
        {
            Usuario_SistemaDB db = new Usuario_SistemaDB();

            LogClaseObjeto objetoRequest = new LogClaseObjeto();

            String retorno = string.Empty;

            try
            {
                // LogClaseObjeto drops properties whose serialized names start with Clave. As a
                // result, Clave_Usuario and oEntrada.Clave are left out of this trace unless the
                // model gives them other JSON names, yet both are still passed to the database
                // call below.
                bool testigoTabla = objetoRequest.TestigoObjeto(Usuario_Sistemabase, Usuario_Sistemabase.oEntrada.Usuario, "Usuario_Sistema/Usuario_Sistema_pUP");

                // Arguments are positional: the seven oEntrada values, then Id_Usuario and
                // Cve_Operacion, then the record fields from uId_Usuario to Archivos_IMG in this
                // order.
                retorno = db.Usuario_Sistema_pUP(Usuario_Sistemabase.oEntrada.Id_Ambiente, Usuario_Sistemabase.oEntrada.Usuario, Usuario_Sistemabase.oEntrada.Clave, Usuario_Sistemabase.oEntrada.Aplicacion, Usuario_Sistemabase.oEntrada.Equipo, Usuario_Sistemabase.oEntrada.Sesion, Usuario_Sistemabase.oEntrada.Pantalla, Usuario_Sistemabase.Id_Usuario, Usuario_Sistemabase.Cve_Operacion, Usuario_Sistemabase.uId_Usuario, Usuario_Sistemabase.Id_Cnsc_Puesto, Usuario_Sistemabase.Login_Usuario, Usuario_Sistemabase.Clave_Usuario, Usuario_Sistemabase.Bit_Admin_Gral, Usuario_Sistemabase.Bit_Admin_Col, Usuario_Sistemabase.Bit_Residente, Usuario_Sistemabase.Bit_Caseta, Usuario_Sistemabase.Id_Colonia, Usuario_Sistemabase.Nombre, Usuario_Sistemabase.Ap_Paterno, Usuario_Sistemabase.Ap_Materno, Usuario_Sistemabase.eMail, Usuario_Sistemabase.Telefono_Fijo, Usuario_Sistemabase.Telefono_Celular, Usuario_Sistemabase.Archivos_IMG);
            }
            catch (Exception ex)
            {
                // The exception message becomes the reply body, with status 500.
                return Content(HttpStatusCode.InternalServerError, ex.Message);
            }

            return Ok(retorno);
        }
    }
}
