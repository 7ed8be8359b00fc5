/*
 * Holds a categoría request (id, description, short form and image list) plus the shared oEntrada,
 * Id_Usuario and Cve_Operacion, with no logic.
 */
namespace webapiControl.Models.Request
{
    public class CategoriaRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_Categoria { get; set; }
        public string Desc_Categoria { get; set; }
        public string Abrev_Categoria { get; set; }
        public string Archivos_IMG { get; set; }
    }
}
