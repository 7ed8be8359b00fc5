/*
 * Holds one system user request: login, Clave_Usuario, colonia, name parts, contacts and four Bit_
 * role flags, which are separate bools, so any combination can be set.
 */
namespace webapiControl.Models.Request
{
    public class Usuario_SistemaRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        /// <summary>
        /// uId_Usuario is a field separate from the Id_Usuario that every request here carries, so
        /// the two can differ.
        /// </summary>
        public int uId_Usuario { get; set; }
        public int Id_Cnsc_Puesto { get; set; }
        public string Login_Usuario { get; set; }
        public string Clave_Usuario { get; set; }
        public bool Bit_Admin_Gral { get; set; }
        public bool Bit_Admin_Col { get; set; }
        public bool Bit_Residente { get; set; }
        public bool Bit_Caseta { get; set; }
        public int Id_Colonia { get; set; }
        public string Nombre { get; set; }
        public string Ap_Paterno { get; set; }
        public string Ap_Materno { get; set; }
        public string eMail { get; set; }
        public string Telefono_Fijo { get; set; }
        public string Telefono_Celular { get; set; }
        public string Archivos_IMG { get; set; }
    }
}
