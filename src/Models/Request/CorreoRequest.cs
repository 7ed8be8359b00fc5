/*
 * Holds a correo request; GUID and ListaCampos are plain strings, so no format is checked here.
 */
namespace webapiControl.Models.Request
{
    public class CorreoRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_Cnsc_TipoCorreo { get; set; }
        public string eMail { get; set; }
        public string GUID { get; set; }
        public string ListaCampos { get; set; }
    }
}
