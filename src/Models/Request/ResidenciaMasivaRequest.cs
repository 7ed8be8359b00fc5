/*
 * Holds a Calle and No_Piso with inicial and final bounds for No_Externo and No_Dpto, but no
 * Cve_Operacion; the bounds are strings, so nothing here checks that they are numeric or in order.
 */
namespace webapiControl.Models.Request
{
    public class ResidenciaMasivaRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public int Id_Colonia { get; set; }
        public string Calle { get; set; }
        public string No_Piso { get; set; }
        public string No_Externo_Inicial { get; set; }
        public string No_Externo_Final { get; set; }
        public string No_Dpto_Inicial { get; set; }
        public string No_Dpto_Final { get; set; }
    }
}
