/*
 * Holds one factura request tied to a cargo by Id_Cnsc_Cargo, with supplier, number, amounts,
 * Bit_Cancelada and a file list, and does no checks.
 */
namespace webapiControl.Models.Request
{
    public class FacturaRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_Cnsc_Cargo { get; set; }
        public int Id_Factura { get; set; }
        public int Id_Colonia { get; set; }
        public string RFC_Proveedor { get; set; }
        public string Desc_Proveedor { get; set; }
        public string No_Factura { get; set; }
        public string Clave_Factura { get; set; }
        /// <summary>
        /// The amounts are doubles, and nothing here checks that SubTotal, IEPS and IVA add up to
        /// Total.
        /// </summary>
        public double SubTotal { get; set; }
        public double IEPS { get; set; }
        public double IVA { get; set; }
        public double Total { get; set; }
        public bool Bit_Cancelada { get; set; }
        public string Archivos { get; set; }
    }
}
