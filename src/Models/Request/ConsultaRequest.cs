/*
 * Values for a consulta request: colonia, residente, a Fecha_Inicial to Fecha_Final range, three
 * type ids and Bit_CajaChica; nothing checks the range order, and unset ids are 0.
 */
using System;

namespace webapiControl.Models.Request
{
    public class ConsultaRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_Colonia { get; set; }
        public int Id_Residente { get; set; }
        public DateTime Fecha_Inicial { get; set; }
        public DateTime Fecha_Final { get; set; }
        public int Id_TipoCita { get; set; }
        public int Id_TipoCargo { get; set; }
        public int Id_TipoAbono { get; set; }
        public bool Bit_CajaChica { get; set; }
    }
}
