/*
 * Holds the shared fields plus Id_Colonia and Id_Residente, both 0 when not set.
 */
namespace webapiControl.Models.Request
{
    public class DashboardRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_Colonia { get; set; }
        public int Id_Residente { get; set; }
    }
}
