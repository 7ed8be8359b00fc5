/*
 * Exposes one POST action that records a CitaRequest and forwards its fields to CitaDB.Cita_pUP,
 * returning that method's string.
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
    public class CitaController : ApiController
    {
        [HttpPost]
        public IHttpActionResult Cita_pUP(Models.Request.CitaRequest citabase)
        {
            CitaDB lCitaDB = new CitaDB();
            LogClaseObjeto log = new LogClaseObjeto();
            string ldata = string.Empty;
            try
            {
                //utilizo bSerializa en caso de hacer el testigo del objeto
                bool bSerializa = log.TestigoObjeto<CitaRequest>(citabase, citabase.oEntrada.Usuario, "Cita/Cita_pUP");
                // Id_Cnsc_Cita is passed between Desc_Motivo and Nom_Persona, separately from
                // Id_Cita. Fec_Cita and Hora_Cita go as two arguments, so no combining of date and
                // time happens here.
                ldata = lCitaDB.Cita_pUP(citabase.oEntrada.Id_Ambiente, citabase.oEntrada.Usuario, citabase.oEntrada.Clave, citabase.oEntrada.Aplicacion, citabase.oEntrada.Equipo, citabase.oEntrada.Sesion, citabase.oEntrada.Pantalla, citabase.Id_Usuario, citabase.Cve_Operacion, citabase.Id_Cita, citabase.Id_TipoCita, citabase.Id_Residente, citabase.Fec_Cita, citabase.Hora_Cita, citabase.Desc_Motivo, citabase.Id_Cnsc_Cita, citabase.Nom_Persona, citabase.Archivos_IMG);
            }
            catch (Exception e)
            {
                return Content(HttpStatusCode.InternalServerError, e.Message);
            }
            // Reached only when no exception occurred; ldata is then whatever CitaDB returned.
            return Ok(ldata);
        }
    }
}
