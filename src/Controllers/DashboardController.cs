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

    /// <summary>
    /// Dashboard data is fetched per colony and resident through DashboardDB.
    /// </summary>
    public class DashboardController : ApiController
    {
        [HttpPost]

        public IHttpActionResult Dashboard_pUP(webapiControl.Models.Request.DashboardRequest dashboardbase)
        {
            DashboardDB DashboardBD = new DashboardDB();
            LogClaseObjeto cTestigo = new LogClaseObjeto();
            string Devolver = string.Empty;
            try
            {
                // Logging runs first, so every attempt is recorded. A null oEntrada fails here,
                // and the error text comes back with status 500.
                bool bRes = cTestigo.TestigoObjeto(dashboardbase, dashboardbase.oEntrada.Usuario, "Dashboard/Dashboard_pUP");
                Devolver = DashboardBD.Dashboard_pUP(dashboardbase.oEntrada.Id_Ambiente, dashboardbase.oEntrada.Usuario, dashboardbase.oEntrada.Clave, dashboardbase.oEntrada.Aplicacion, dashboardbase.oEntrada.Equipo, dashboardbase.oEntrada.Sesion, dashboardbase.oEntrada.Pantalla, dashboardbase.Id_Usuario, dashboardbase.Cve_Operacion, dashboardbase.Id_Colonia, dashboardbase.Id_Residente);
            }
            catch (Exception exs)
            {
                // Errors are returned as message text with HTTP 500, an error status.
                return Content(HttpStatusCode.InternalServerError, exs.Message);
            }
            return Ok(Devolver);
        }
    }
}
