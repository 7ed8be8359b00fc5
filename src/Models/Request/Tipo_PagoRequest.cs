/*
 * Holds one tipo de pago (id, description and abbreviation) plus oEntrada, Id_Usuario and
 * Cve_Operacion.
 */
namespace webapiControl.Models.Request
{
    public class Tipo_PagoRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_TipoPago { get; set; }
        public string Desc_TipoPago { get; set; }
        public string Abrev_TipoPago { get; set; }
    }
}
