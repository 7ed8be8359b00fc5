/*
 * Holds one anuncio request in public auto-properties with no checks, including contact fields and
 * the Bit_AnuncioExterno flag.
 */
using System;

namespace webapiControl.Models.Request
{
    public class AnuncioRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_Anuncio { get; set; }
        public int Id_Colonia { get; set; }
        public int Id_Residente { get; set; }
        public int Id_Categoria { get; set; }
        public string Titulo_Anuncio { get; set; }
        public string Desc_Anuncio { get; set; }
        public string PiePagina_Anuncio { get; set; }
        /// <summary>
        /// FEV_Anuncio and FSV_Anuncio are non-nullable, so an omitted one is DateTime.MinValue
        /// rather than null, and nothing orders them.
        /// </summary>
        public DateTime FEV_Anuncio { get; set; }
        public DateTime FSV_Anuncio { get; set; }
        public string Telefono_Contacto { get; set; }
        public string eMail_Contacto { get; set; }
        public bool Bit_AnuncioExterno { get; set; }
        public string Archivos_IMG { get; set; }
    }
}
