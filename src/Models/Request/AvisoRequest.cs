/*
 * Holds the values of one aviso request with no logic.
 */
using System;

namespace webapiControl.Models.Request
{
    public class AvisoRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_Aviso { get; set; }
        public int Id_Colonia { get; set; }
        public string Titulo_Aviso { get; set; }
        public string Desc_Aviso { get; set; }
        public string PiePagina_Aviso { get; set; }
        /// <summary>
        /// FEV_Aviso and FSV_Aviso are plain DateTimes that default to DateTime.MinValue, and
        /// nothing requires one to precede the other.
        /// </summary>
        public DateTime FEV_Aviso { get; set; }
        public DateTime FSV_Aviso { get; set; }
        public string Archivos_IMG { get; set; }
    }
}
