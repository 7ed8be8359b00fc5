/*
 * Holds one residente request (residencia data, Login_Usuario and Clave_Usuario, name parts and
 * contacts) as properties only, with no checks or conversion.
 */
namespace webapiControl.Models.Request
{
    public class ResidenteRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public string Desc_Residencia { get; set; }
        public string Codigo_Residencia { get; set; }
        public int Id_Residencia { get; set; }
        public int Id_Residente { get; set; }
        public string Login_Usuario { get; set; }
        public string Clave_Usuario { get; set; }
        public string Nombre { get; set; }
        public string Ap_Paterno { get; set; }
        public string Ap_Materno { get; set; }
        public string email { get; set; }
        public string Telefono_Fijo { get; set; }
        public string Telefono_Celular { get; set; }
        public string Archivos_IMG { get; set; }
        /// <summary>
        /// Bit_Renta and Bit_Datos are ints, so values other than 0 and 1 are accepted here.
        /// </summary>
        public int Bit_Renta { get; set; }
        public int Bit_Datos { get; set; }
    }
}
