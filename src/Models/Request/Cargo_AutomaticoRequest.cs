/*
 * Plain holder for a cargo automático request; Id_FEV_Cargo is a DateTime, not an id number, and
 * Imp_Cargo is a decimal, so amounts keep exact cents.
 */
using System;

namespace webapiControl.Models.Request
{
    public class Cargo_AutomaticoRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_TipoCargo { get; set; }
        public DateTime Id_FEV_Cargo { get; set; }
        public DateTime FSV_Cargo { get; set; }
        public int Id_Calendario { get; set; }
        public decimal Imp_Cargo { get; set; }
        public int Id_CargoAuto { get; set; }
    }
}
