/*
 * Holds one tipo de cita with id, description, abbreviation and Cant_Dias_Vig, an int with no sign
 * or range check.
 */
namespace webapiControl.Models.Request
{
    public class Tipo_CitaRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_TipoCita { get; set; }
        public string Desc_TipoCita { get; set; }
        public string Abrev_TipoCita { get; set; }
        public int Cant_Dias_Vig { get; set; }
    }
}
