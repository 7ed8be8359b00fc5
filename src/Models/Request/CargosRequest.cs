/*
 * Carries one cargo request with the same cargo fields as AbonoRequest plus Bit_CajaChica, but
 * none of the abono fields.
 */
using System;

namespace webapiControl.Models.Request
{
    public class CargosRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_Cnsc_Cargo { get; set; }
        public int Id_Colonia { get; set; }
        public int Id_Residencia { get; set; }
        public DateTime Fec_Movimiento { get; set; }
        public int Id_TipoCargo { get; set; }
        public decimal Imp_Cargo { get; set; }
        public bool Bit_Pagado { get; set; }
        /// <summary>
        /// Nothing links Fec_pago to Bit_Pagado, so an unpaid cargo still carries DateTime.MinValue
        /// or whatever date was set.
        /// </summary>
        public DateTime Fec_pago { get; set; }
        public bool Bit_CajaChica { get; set; }
        public string Referencia { get; set; }
        public string Observaciones { get; set; }
        public string Archivos_IMG { get; set; }
    }
}
