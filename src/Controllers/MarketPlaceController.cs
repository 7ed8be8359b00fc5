/*
 * Exposes one POST action that hands the request to TestigoObjeto and then asks a marketplace
 * database helper for data, filtered by colonia and category, returning the helper's string.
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

    public class MarketPlaceController : ApiController
    {
        [HttpPost]

        public IHttpActionResult MarketPlace_pUP(webapiControl.Models.Request.MarketPlaceRequest Marketbase)
        {
            MarketPlaceDB MarketBD = new MarketPlaceDB();
            LogClaseObjeto cTestigo = new LogClaseObjeto();
            string Devolver = string.Empty;
            try
            {
                bool bRes = cTestigo.TestigoObjeto(Marketbase, Marketbase.oEntrada.Usuario, "MarketPlace/MarketPlace_pUP");
                // Besides the oEntrada values, Id_Usuario and Cve_Operacion, only Id_Colonia and
                // Id_Categoria are forwarded.
                Devolver = MarketBD.MarketPlace_pUP(Marketbase.oEntrada.Id_Ambiente, Marketbase.oEntrada.Usuario, Marketbase.oEntrada.Clave, Marketbase.oEntrada.Aplicacion, Marketbase.oEntrada.Equipo, Marketbase.oEntrada.Sesion, Marketbase.oEntrada.Pantalla, Marketbase.Id_Usuario, Marketbase.Cve_Operacion, Marketbase.Id_Colonia, Marketbase.Id_Categoria);
            }
            catch (Exception exs)
            {
                // Errors are returned as text with HTTP error status 500.
                return Content(HttpStatusCode.InternalServerError, exs.Message);
            }
            // Reached only if both calls completed.
            return Ok(Devolver);
        }
    }
}
