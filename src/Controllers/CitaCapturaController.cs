/*
 * Exposes one POST action that records a CitaCapturaRequest and forwards its appointment fields to
 * CitaCapturaDB.CitaCaptura_pUP. It returns 200 with the string, or 500 with an exception message.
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
    public class CitaCapturaController : ApiController
    {
        [HttpPost]
        public IHttpActionResult CitaCaptura_pUP(Models.Request.CitaCapturaRequest CitaCapturabase)
        {
            CitaCapturaDB lCitaCapturaDB = new CitaCapturaDB();
            LogClaseObjeto log = new LogClaseObjeto();
            string ldata = string.Empty;
            try
            {
                //utilizo bSerializa en caso de hacer el testigo del objeto
                bool bSerializa = log.TestigoObjeto<CitaCapturaRequest>(CitaCapturabase, CitaCapturabase.oEntrada.Usuario, "CitaCaptura/CitaCaptura_pUP");
                // Compared with CitaController, Id_Residente comes before Id_Cita here,
                // Id_Cnsc_Cita is not sent, and Celular and eMail are added. The two DB methods
                // are therefore called with differently ordered lists.
                ldata = lCitaCapturaDB.CitaCaptura_pUP(CitaCapturabase.oEntrada.Id_Ambiente, CitaCapturabase.oEntrada.Usuario, CitaCapturabase.oEntrada.Clave, CitaCapturabase.oEntrada.Aplicacion, CitaCapturabase.oEntrada.Equipo, CitaCapturabase.oEntrada.Sesion, CitaCapturabase.oEntrada.Pantalla, CitaCapturabase.Id_Usuario, CitaCapturabase.Cve_Operacion, CitaCapturabase.Id_Residente, CitaCapturabase.Id_Cita, CitaCapturabase.Id_TipoCita, CitaCapturabase.Fec_Cita, CitaCapturabase.Hora_Cita, CitaCapturabase.Desc_Motivo, CitaCapturabase.Nom_Persona, CitaCapturabase.Celular, CitaCapturabase.eMail, CitaCapturabase.Archivos_IMG);
            }
            catch (Exception e)
            {
                // Also reached when CitaCapturabase or its oEntrada is null, since both are
                // dereferenced while the arguments are built.
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            return Ok(ldata);
        }
    }
}
