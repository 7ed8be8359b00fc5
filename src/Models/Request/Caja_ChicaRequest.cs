/*
 * Values of one caja chica request with no behaviour; despite its Id_ prefix, Id_FEV is a DateTime
 * like FSV, and Imp_Maximo is a decimal.
 */
using System;

namespace webapiControl.Models.Request
{
    public class Caja_ChicaRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public DateTime Id_FEV { get; set; }
        public DateTime FSV { get; set; }
        public int Id_Periodo { get; set; }
        public decimal Imp_Maximo { get; set; }
        public int Id_CajaChica { get; set; }
    }
}
