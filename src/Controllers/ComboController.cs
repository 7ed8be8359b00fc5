/*
 * Exposes one POST action that records a ComboRequest and asks ComboDB.ListarDatosCombo_pUP for
 * data identified by Nom_Tabla, returning the resulting string.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;

using webapiControl.Clases;
using webapiControl.Database;
using webapiControl.Models.Request;


namespace webapiControl.Controllers
{
    public class ComboController : ApiController
    {
        [HttpPost]
        public IHttpActionResult ListarDatosCombo_pUP(Models.Request.ComboRequest combobase)
        {
            // Created outside the try, so an exception from these constructors escapes the action
            // instead of becoming a 500 with a message.
            ComboDB lComboDB = new ComboDB();
            LogClaseObjeto log = new LogClaseObjeto();
            string ldata = string.Empty;
            try
            {
                //utilizo bSerializa en caso de hacer el testigo del objeto
                bool bSerializa = log.TestigoObjeto<ComboRequest>(combobase, combobase.oEntrada.Usuario, "Combo/ListarDatosCombo_pUP");
                // Nom_Tabla comes straight from the request body and is forwarded unchanged, right
                // after Id_Usuario.
                ldata = lComboDB.ListarDatosCombo_pUP(combobase.oEntrada.Id_Ambiente, combobase.oEntrada.Usuario, combobase.oEntrada.Clave, combobase.oEntrada.Aplicacion, combobase.oEntrada.Equipo, combobase.oEntrada.Sesion, combobase.oEntrada.Pantalla, combobase.Id_Usuario, combobase.Nom_Tabla);
            }
            catch (Exception e)
            {
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            return Ok(ldata);
        }
    }
}
