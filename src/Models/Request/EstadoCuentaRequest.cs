/*
 * Holds an estado de cuenta request that can carry both a Fecha_Inicial to Fecha_Final range and
 * an Id_Año and Id_Mes pair; nothing here says which applies.
 */
using System;

namespace webapiControl.Models.Request
{
    public class EstadoCuentaRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public DateTime Fecha_Inicial { get; set; }
        public DateTime Fecha_Final { get; set; }
        public int Id_Año { get; set; }
        public int Id_Mes { get; set; }
        public int Id_Colonia { get; set; }
        public int Id_Residente { get; set; }
    }
}
