/*
 * Holds one residencia: colonia, address parts as strings, and Bit_Renta as a bool, whereas
 * ResidenteRequest declares its Bit_Renta as an int.
 */
namespace webapiControl.Models.Request
{
    public class ResidenciaUnicaRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_Residencia { get; set; }
        public int Id_Colonia { get; set; }
        public string Calle { get; set; }
        public string No_Interno { get; set; }
        public string No_Externo { get; set; }
        public string No_Piso { get; set; }
        public string No_Dpto { get; set; }
        public bool Bit_Renta { get; set; }
    }
}
