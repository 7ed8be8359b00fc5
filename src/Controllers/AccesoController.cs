/*
 * Exposes six POST actions that forward access and session operations to AccesoDB. Each one
 * records the request with LogClaseObjeto.TestigoObjeto, calls the matching AccesoDB method and
 * returns its string. Unlike the other controllers, most actions here read the session fields
 * directly from the request object. Only CambioClave reads them from an oEntrada wrapper.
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
    public class AccesoController : ApiController
    {
        [HttpPost]
        public IHttpActionResult CambioClave(Models.Request.CambioClaveRequest cambio)
        {
            AccesoDB lAccesoDB = new AccesoDB();
            string ldata = string.Empty;
            //Testigo
            LogClaseObjeto log = new LogClaseObjeto();
            // TestigoObjeto runs first and inside the try. A request is therefore recorded even if
            // the database call later fails, and an exception from the recording itself also
            // becomes a 500 without the database ever being reached.
            try
            {
                //utilizo bSerializa en caso de hacer el testigo del objeto
                bool bSerializa = log.TestigoObjeto<CambioClaveRequest>(cambio, cambio.oEntrada.Usuario, "Acceso/CambioClave");
                // The target user's Id_Usuario and Clave_Usuario are sent alongside the caller's
                // own credentials from oEntrada.
                ldata = lAccesoDB.CambioClave(cambio.oEntrada.Id_Ambiente, cambio.oEntrada.Usuario, cambio.oEntrada.Clave, cambio.oEntrada.Aplicacion, cambio.oEntrada.Equipo, cambio.oEntrada.Sesion, cambio.oEntrada.Pantalla, cambio.Id_Usuario, cambio.Clave_Usuario);
            }
            catch (Exception e)
            {
                // A null body makes the dereference of cambio.oEntrada throw a
                // NullReferenceException, which lands here and is reported as a 500 carrying the
                // exception message.
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            // Only exceptions produce a 500; any string AccesoDB returns, whatever it contains,
            // goes out with status 200.
            return Ok(ldata);
        }


        [HttpPost]
        public IHttpActionResult ValidaAcceso(Models.Request.EntradaRequest entrada)
        {
            AccesoDB lAccesoDB = new AccesoDB();
            string ldata = string.Empty;
            //Testigo
            LogClaseObjeto log = new LogClaseObjeto();
            try
            {
                //utilizo bSerializa en caso de hacer el testigo del objeto
                bool bSerializa = log.TestigoObjeto<EntradaRequest>(entrada, entrada.Usuario, "Acceso/ValidaAcceso");
                // Only the seven session fields are sent, so the credentials in the request are
                // the whole input.
                ldata = lAccesoDB.ValidaAcceso(entrada.Id_Ambiente, entrada.Usuario, entrada.Clave, entrada.Aplicacion, entrada.Equipo, entrada.Sesion, entrada.Pantalla);
            }
            catch (Exception e)
            {
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            return Ok(ldata);
        }

        [HttpPost]
        public IHttpActionResult ValidaAccesoMaestro(Models.Request.EntradaRequest entrada)
        {
            AccesoDB lAccesoDB = new AccesoDB();
            string ldata = string.Empty;
            //Testigo
            LogClaseObjeto log = new LogClaseObjeto();
            try
            {
                //utilizo bSerializa en caso de hacer el testigo del objeto
                bool bSerializa = log.TestigoObjeto<EntradaRequest>(entrada, entrada.Usuario, "Acceso/ValidaAccesoMaestro");
                // Takes the same inputs as ValidaAcceso but forwards them to the separate
                // ValidaAccesoMaestro database method. The testigo label tells the two apart in
                // the record.
                ldata = lAccesoDB.ValidaAccesoMaestro(entrada.Id_Ambiente, entrada.Usuario, entrada.Clave, entrada.Aplicacion, entrada.Equipo, entrada.Sesion, entrada.Pantalla);
            }
            catch (Exception e)
            {
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            return Ok(ldata);
        }

        [HttpPost]
        public IHttpActionResult DatosUsuario_pUP(Models.Request.UsuarioRequest infobase)
        {
            AccesoDB lAccesoDB = new AccesoDB();
            string ldata = string.Empty;
            //Testigo
            LogClaseObjeto log = new LogClaseObjeto();
            try
            {
                //utilizo bSerializa en caso de hacer el testigo del objeto
                bool bSerializa = log.TestigoObjeto<UsuarioRequest>(infobase, infobase.Usuario, "Acceso/DatosUsuario_pUP");
                // UsuarioRequest carries the session fields at top level, and Id_Usuario is
                // appended as the last argument.
                ldata = lAccesoDB.DatosUsuario_pUP(infobase.Id_Ambiente, infobase.Usuario, infobase.Clave, infobase.Aplicacion, infobase.Equipo, infobase.Sesion, infobase.Pantalla, infobase.Id_Usuario);
            }
            catch (Exception e)
            {
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            return Ok(ldata);
        }

        [HttpPost]
        public IHttpActionResult DatosUsuario_x_Sesion_pUP(Models.Request.UsuarioRequest infobase)
        {
            AccesoDB lAccesoDB = new AccesoDB();
            string ldata = string.Empty;
            //Testigo
            LogClaseObjeto log = new LogClaseObjeto();
            try
            {
                //utilizo bSerializa en caso de hacer el testigo del objeto
                bool bSerializa = log.TestigoObjeto<UsuarioRequest>(infobase, infobase.Usuario, "Acceso/DatosUsuario_x_Sesion_pUP");
                // Unlike DatosUsuario_pUP, Id_Usuario is not forwarded here; the call gets only
                // the session fields, including Sesion.
                ldata = lAccesoDB.DatosUsuario_x_Sesion_pUP(infobase.Id_Ambiente, infobase.Usuario, infobase.Clave, infobase.Aplicacion, infobase.Equipo, infobase.Sesion, infobase.Pantalla);
            }
            catch (Exception e)
            {
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            return Ok(ldata);
        }

        [HttpPost]
        public IHttpActionResult SalidaSistema(Models.Request.UsuarioRequest infobase)
        {
            AccesoDB lAccesoDB = new AccesoDB();
            string ldata = string.Empty;
            //Testigo
            LogClaseObjeto log = new LogClaseObjeto();
            try
            {
                //utilizo bSerializa en caso de hacer el testigo del objeto
                bool bSerializa = log.TestigoObjeto<UsuarioRequest>(infobase, infobase.Usuario, "Acceso/SalidaSistema");
                // Receives the same eight arguments as DatosUsuario_pUP, including Id_Usuario.
                ldata = lAccesoDB.SalidaSistema(infobase.Id_Ambiente, infobase.Usuario, infobase.Clave, infobase.Aplicacion, infobase.Equipo, infobase.Sesion, infobase.Pantalla, infobase.Id_Usuario);
            }
            catch (Exception e)
            {
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            return Ok(ldata);
        }

    }
}
