/*
 * Handles one POST action. It hands the request to TestigoObjeto, forwards the session values and
 * account-statement filters to a database helper, and answers with that helper's string.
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

    public class EstadoCuentaController : ApiController
    {
        [HttpPost]

        public IHttpActionResult EstadoCuenta_pUP(EstadoCuentaRequest EstadoCuentabase)
        {
            EstadoCuentaDB EstadoCuentaBD = new EstadoCuentaDB();
            LogClaseObjeto cTestigo = new LogClaseObjeto();
            string Devolver = string.Empty;
            try
            {
                bool bRes = cTestigo.TestigoObjeto(EstadoCuentabase, EstadoCuentabase.oEntrada.Usuario, "EstadoCuenta/EstadoCuenta_pUP");
                // The request carries both a date range (Fecha_Inicial, Fecha_Final) and a
                // year/month pair (Id_Año, Id_Mes). Both are passed through, and this controller
                // neither checks them nor chooses between them.
                Devolver = EstadoCuentaBD.EstadoCuenta_pUP(EstadoCuentabase.oEntrada.Id_Ambiente, EstadoCuentabase.oEntrada.Usuario, EstadoCuentabase.oEntrada.Clave, EstadoCuentabase.oEntrada.Aplicacion, EstadoCuentabase.oEntrada.Equipo, EstadoCuentabase.oEntrada.Sesion, EstadoCuentabase.oEntrada.Pantalla, EstadoCuentabase.Id_Usuario, EstadoCuentabase.Cve_Operacion, EstadoCuentabase.Fecha_Inicial, EstadoCuentabase.Fecha_Final, EstadoCuentabase.Id_Año, EstadoCuentabase.Id_Mes, EstadoCuentabase.Id_Colonia, EstadoCuentabase.Id_Residente);
            }
            catch (Exception exs)
            {
                // Errors are returned as text with HTTP 500.
                return Content(HttpStatusCode.InternalServerError, exs.Message);
            }
            // Status 200 with the helper's string.
            return Ok(Devolver);
        }
    }
}
