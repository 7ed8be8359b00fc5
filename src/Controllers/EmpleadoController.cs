/*
 * Accepts one POST action for employee data. The request goes first to TestigoObjeto, then every
 * field is forwarded in positional order to the employee database helper. The caller gets that
 * helper's string, or a 500 carrying the exception message.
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

    public class EmpleadoController : ApiController
    {
        [HttpPost]

        public IHttpActionResult Empleado_pUP(webapiControl.Models.Request.EmpleadoRequest empleadobase)
        {
            // Both objects are new per request, so no state is shared between calls.
            EmpleadoDB EmpleadoBD = new EmpleadoDB();
            LogClaseObjeto cTestigo = new LogClaseObjeto();
            string Devolver = string.Empty;
            try
            {
                bool bRes = cTestigo.TestigoObjeto(empleadobase, empleadobase.oEntrada.Usuario, "Empleado/Empleado_pUP");
                // After the seven oEntrada values come the employee fields, then one Bit_ flag per
                // weekday from Lunes to Domingo, and Archivos_IMG last. This order has to match
                // the helper's parameter list position by position.
                Devolver = EmpleadoBD.Empleado_pUP(empleadobase.oEntrada.Id_Ambiente, empleadobase.oEntrada.Usuario, empleadobase.oEntrada.Clave, empleadobase.oEntrada.Aplicacion, empleadobase.oEntrada.Equipo, empleadobase.oEntrada.Sesion, empleadobase.oEntrada.Pantalla, empleadobase.Id_Usuario, empleadobase.Cve_Operacion, empleadobase.Id_Empleado, empleadobase.Id_Colonia, empleadobase.Id_Residencia, empleadobase.Nombre, empleadobase.Ap_Paterno, empleadobase.Ap_Materno, empleadobase.email, empleadobase.Telefono_Fijo, empleadobase.Telefono_Celular, empleadobase.Desc_INE, empleadobase.Bit_Lunes, empleadobase.Bit_Martes, empleadobase.Bit_Miercoles, empleadobase.Bit_Jueves, empleadobase.Bit_Viernes, empleadobase.Bit_Sabado, empleadobase.Bit_Domingo, empleadobase.Archivos_IMG);
            }
            catch (Exception exs)
            {
                // Every exception becomes status-500 text.
                return Content(HttpStatusCode.InternalServerError, exs.Message);
            }
            // Reached only when both calls returned without throwing.
            return Ok(Devolver);
        }
    }
}
