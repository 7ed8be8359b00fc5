/*
 * Serves one POST action that hands a report request to TestigoObjeto, then forwards its period
 * and filter values to a report database helper and returns that helper's string.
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
    public class ReporteController : ApiController
    {
        [HttpPost]

        public IHttpActionResult Consultas_pUP(ReporteRequest Reportebase)
        {
            ReporteDB ReporteBD = new ReporteDB();
            LogClaseObjeto cTestigo = new LogClaseObjeto();
            string Devolver = string.Empty;
            try
            {
                bool bRes = cTestigo.TestigoObjeto(Reportebase, Reportebase.oEntrada.Usuario, "Reporte/Consultas_pUP");
                // This model uses Fec_Ini/Fec_Fin and Año/Mes for its period, and Valor_Combo goes
                // last. All values pass through without checks here.
                Devolver = ReporteBD.Consultas_pUP(Reportebase.oEntrada.Id_Ambiente, Reportebase.oEntrada.Usuario, Reportebase.oEntrada.Clave, Reportebase.oEntrada.Aplicacion, Reportebase.oEntrada.Equipo, Reportebase.oEntrada.Sesion, Reportebase.oEntrada.Pantalla, Reportebase.Id_Usuario, Reportebase.Cve_Operacion, Reportebase.Fec_Ini, Reportebase.Fec_Fin, Reportebase.Año, Reportebase.Mes, Reportebase.Bit_CajaChica, Reportebase.Valor_Combo);
            }
            catch (Exception exs)
            {
                // Exceptions come back as status-500 text.
                return Content(HttpStatusCode.InternalServerError, exs.Message);
            }
            // Status 200 with the helper's string.
            return Ok(Devolver);
        }
    }
}
