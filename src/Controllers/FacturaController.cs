/*
 * Takes invoice data in one POST action. It hands the request to TestigoObjeto, forwards every
 * field to the invoice database helper, and returns that helper's string or a 500 with the
 * exception message.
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

    public class FacturaController : ApiController
    {
        [HttpPost]

        public IHttpActionResult Factura_pUP(webapiControl.Models.Request.FacturaRequest facturabase)
        {
            FacturaDB FacturaBD = new FacturaDB();
            LogClaseObjeto cTestigo = new LogClaseObjeto();
            string Devolver = string.Empty;
            try
            {
                bool bRes = cTestigo.TestigoObjeto(facturabase, facturabase.oEntrada.Usuario, "Factura/Factura_pUP");
                // SubTotal, IEPS, IVA and Total are passed as received. The controller does not
                // compute or compare them, so a Total that disagrees with the other three is not
                // caught here.
                Devolver = FacturaBD.Factura_pUP(facturabase.oEntrada.Id_Ambiente, facturabase.oEntrada.Usuario, facturabase.oEntrada.Clave, facturabase.oEntrada.Aplicacion, facturabase.oEntrada.Equipo, facturabase.oEntrada.Sesion, facturabase.oEntrada.Pantalla, facturabase.Id_Usuario, facturabase.Cve_Operacion, facturabase.Id_Cnsc_Cargo, facturabase.Id_Factura, facturabase.Id_Colonia, facturabase.RFC_Proveedor, facturabase.Desc_Proveedor, facturabase.No_Factura, facturabase.Clave_Factura, facturabase.SubTotal, facturabase.IEPS, facturabase.IVA, facturabase.Total, facturabase.Bit_Cancelada, facturabase.Archivos);
            }
            catch (Exception exs)
            {
                // Errors come back as the exception message with HTTP 500.
                return Content(HttpStatusCode.InternalServerError, exs.Message);
            }
            // Reached only when neither call threw.
            return Ok(Devolver);
        }
    }
}
