/*
 * Holds one puesto directivo (id, description and abbreviation) with the shared request fields and
 * no image list.
 */
namespace webapiControl.Models.Request
{
    public class Puesto_DirectivoRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_PuestoDirectivo { get; set; }
        public string Desc_PuestoDirectivo { get; set; }
        public string Abrev_PuestoDirectivo { get; set; }
    }
}
