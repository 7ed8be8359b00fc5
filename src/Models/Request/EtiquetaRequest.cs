/*
 * Holds one etiqueta request under an Id_Categoria; Color_Etiqueta is a plain int with no range
 * enforced.
 */
namespace webapiControl.Models.Request
{
    public class EtiquetaRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_Categoria { get; set; }
        public int Id_Etiqueta { get; set; }
        public string Desc_Etiqueta { get; set; }
        public string Abrev_Etiqueta { get; set; }
        public int Color_Etiqueta { get; set; }
        public string Archivos_IMG { get; set; }
    }
}
