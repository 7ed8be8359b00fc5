/*
 * Holds one tipo de colonia (id, description and abbreviation) with the shared request fields and
 * no behaviour.
 */
namespace webapiControl.Models.Request
{
    public class Tipo_ColoniaRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_TipoColonia { get; set; }
        public string Desc_TipoColonia { get; set; }
        public string Abrev_TipoColonia { get; set; }
    }
}
