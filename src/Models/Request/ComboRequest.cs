/*
 * Holds oEntrada, Id_Usuario and a table name in Nom_Tabla, and nothing else.
 */
namespace webapiControl.Models.Request
{
    public class ComboRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Nom_Tabla { get; set; }
    }
}
