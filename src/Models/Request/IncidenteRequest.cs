/*
 * Holds one incidente request with the same title, description, footer and FEV/FSV fields as
 * AvisoRequest plus Id_Residente; both DateTimes are DateTime.MinValue when not set.
 */
using System;

namespace webapiControl.Models.Request
{
    public class IncidenteRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_Incidente { get; set; }
        public int Id_Colonia { get; set; }
        public int Id_Residente { get; set; }
        public string Titulo_Incidente { get; set; }
        public string Desc_Incidente { get; set; }
        public string PiePagina_Incidente { get; set; }
        public DateTime FEV_Incidente { get; set; }
        public DateTime FSV_Incidente { get; set; }
        public string Archivos_IMG { get; set; }
    }
}
