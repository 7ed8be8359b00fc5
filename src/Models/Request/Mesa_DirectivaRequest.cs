/*
 * Holds one mesa directiva entry with an Id_PuestoDirectivo, as in Puesto_DirectivoRequest, the
 * colonia, a single Nombre_Completo string rather than split name parts, the phones and eMail.
 */
namespace webapiControl.Models.Request
{
    public class Mesa_DirectivaRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_PuestoDirectivo { get; set; }
        public int Id_Colonia { get; set; }
        public string Nombre_Completo { get; set; }
        public string Telefono_Fijo { get; set; }
        public string Telefono_Celular { get; set; }
        public string eMail { get; set; }
        public string Archivos_IMG { get; set; }
    }
}
