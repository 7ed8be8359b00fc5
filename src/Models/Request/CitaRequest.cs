/*
 * Has the same shape as CitaCapturaRequest without Celular and eMail and with Id_Cnsc_Cita added;
 * it holds properties only and does no checks, so a missing oEntrada stays null.
 */
using System;

namespace webapiControl.Models.Request
{
    public class CitaRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_Cita { get; set; }
        public int Id_TipoCita { get; set; }
        public int Id_Residente { get; set; }
        public DateTime Fec_Cita { get; set; }
        public DateTime Hora_Cita { get; set; }
        public string Desc_Motivo { get; set; }
        public int Id_Cnsc_Cita { get; set; }
        public string Nom_Persona { get; set; }
        public string Archivos_IMG { get; set; }
    }
}
