/*
 * Property bag for an archivo request; Bit_PDF, Bit_XML and Bit_Imagen are separate bools, so
 * nothing here stops several or none of them from being true.
 */
namespace webapiControl.Models.Request
{
    public class ArchivoRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_Archivo { get; set; }
        public string Nom_Archivo { get; set; }
        public string Ruta_Archivo { get; set; }
        public bool Bit_PDF { get; set; }
        public bool Bit_XML { get; set; }
        public bool Bit_Imagen { get; set; }
        public string Id_Archivo_GD { get; set; }
    }
}
