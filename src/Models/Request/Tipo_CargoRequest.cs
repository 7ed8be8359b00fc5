/*
 * Has the same shape as Tipo_AbonoRequest for tipos de cargo, plus Bit_Aut, which is an int rather
 * than a bool.
 */
namespace webapiControl.Models.Request
{
    public class Tipo_CargoRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_TipoCargo { get; set; }
        public string Desc_TipoCargo { get; set; }
        public string Abrev_TipoCargo { get; set; }
        public int Bit_Aut { get; set; }
    }
}
