/*
 * Offers two POST actions on one residence database helper: one for a single residence and one for
 * a batch. Each action builds its own helper and recorder and hands the request to TestigoObjeto
 * before the database call. Any exception in either step returns status 500 with the exception
 * message.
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

    public class ResidenciaController : ApiController
    {
        /// <summary>
        /// Single-residence action: the body binds to ResidenciaUnicaRequest.
        /// </summary>
        [HttpPost]

        public IHttpActionResult Residencia_pUP(ResidenciaUnicaRequest residBase)
        {
            ResidenciaDB ResidenciaBD = new ResidenciaDB();
            LogClaseObjeto cTestigo = new LogClaseObjeto();
            string Devolver = string.Empty;
            try
            {
                bool bRes = cTestigo.TestigoObjeto(residBase, residBase.oEntrada.Usuario, "Residencia/Residencia_pUP");
                // After the oEntrada values and the operation key come the address fields (street,
                // internal and external numbers, floor, apartment) and Bit_Renta, in the order the
                // helper expects.
                Devolver = ResidenciaBD.Residencia_pUP(residBase.oEntrada.Id_Ambiente, residBase.oEntrada.Usuario, residBase.oEntrada.Clave, residBase.oEntrada.Aplicacion, residBase.oEntrada.Equipo, residBase.oEntrada.Sesion, residBase.oEntrada.Pantalla, residBase.Id_Usuario, residBase.Cve_Operacion, residBase.Id_Residencia, residBase.Id_Colonia, residBase.Calle, residBase.No_Interno, residBase.No_Externo, residBase.No_Piso, residBase.No_Dpto, residBase.Bit_Renta);
            }
            catch (Exception exs)
            {
                return Content(HttpStatusCode.InternalServerError, exs.Message);
            }
            return Ok(Devolver);
        }

        /// <summary>
        /// Batch action: the body binds to a different model, ResidenciaMasivaRequest.
        /// </summary>
        [HttpPost]

        public IHttpActionResult ResidenciaMasivo_pUP(ResidenciaMasivaRequest residMasBase)
        {
            ResidenciaDB ResidenciaBD = new ResidenciaDB();
            LogClaseObjeto cTestigo = new LogClaseObjeto();
            string Devolver = string.Empty;
            try
            {
                bool bRes = cTestigo.TestigoObjeto(residMasBase, residMasBase.oEntrada.Usuario, "Residencia/ResidenciaMasivo_pUP");
                // Unlike Residencia_pUP, no Cve_Operacion is passed. The call carries one street
                // and floor plus start and end values for external and apartment numbers, which
                // the controller forwards without comparing.
                Devolver = ResidenciaBD.ResidenciaMasivo_pUP(residMasBase.oEntrada.Id_Ambiente, residMasBase.oEntrada.Usuario, residMasBase.oEntrada.Clave, residMasBase.oEntrada.Aplicacion, residMasBase.oEntrada.Equipo, residMasBase.oEntrada.Sesion, residMasBase.oEntrada.Pantalla, residMasBase.Id_Usuario, residMasBase.Id_Colonia, residMasBase.Calle, residMasBase.No_Piso, residMasBase.No_Externo_Inicial, residMasBase.No_Externo_Final, residMasBase.No_Dpto_Inicial, residMasBase.No_Dpto_Final);
            }
            catch (Exception exs)
            {
                // A failure in the batch returns only the exception message with status 500.
                return Content(HttpStatusCode.InternalServerError, exs.Message);
            }
            // Status 200 with the helper's string.
            return Ok(Devolver);
        }
    }
}
