/*
 * Holds only oEntrada, Id_Usuario and Clave_Usuario, with no other fields or checks.
 */
namespace webapiControl.Models.Request
{
    public class CambioClaveRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Clave_Usuario { get; set; }
    }
}
