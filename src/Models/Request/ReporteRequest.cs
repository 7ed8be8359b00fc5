/*
 * Holds a reporte request (a Fec_Ini to Fec_Fin range, Año and Mes ints, Bit_CajaChica and
 * Valor_Combo) with no checks on any of them.
 */
using System;

namespace webapiControl.Models.Request
{
    public class ReporteRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public DateTime Fec_Ini { get; set; }
        public DateTime Fec_Fin { get; set; }
        public int Año { get; set; }
        public int Mes { get; set; }
        public bool Bit_CajaChica { get; set; }
        public int Valor_Combo { get; set; }
    }
}
