/*
 * Plain property holder for an activo request; unset ints read 0 and unset strings, oEntrada
 * included, read null.
 */
namespace webapiControl.Models.Request
{
    public class ActivoRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_Activo { get; set; }
        public int Id_Colonia { get; set; }
        public string Desc_Activo { get; set; }
        public string Archivos_IMG { get; set; }
    }
}
