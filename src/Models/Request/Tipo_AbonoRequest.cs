/*
 * Holds one tipo de abono (id, description and abbreviation) plus the shared request fields, with
 * no logic.
 */
namespace webapiControl.Models.Request
{
    public class Tipo_AbonoRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_TipoAbono { get; set; }
        public string Desc_TipoAbono { get; set; }
        public string Abrev_TipoAbono { get; set; }
    }
}
