/*
 * Holds one empleado request (name parts, contacts, Desc_INE, colonia and residencia ids, and
 * seven Bit_ day fields) with no logic or checks.
 */
namespace webapiControl.Models.Request
{
    public class EmpleadoRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_Empleado { get; set; }
        public int Id_Colonia { get; set; }
        public int Id_Residencia { get; set; }
        public string Nombre { get; set; }
        public string Ap_Paterno { get; set; }
        public string Ap_Materno { get; set; }
        public string email { get; set; }
        public string Telefono_Fijo { get; set; }
        public string Telefono_Celular { get; set; }
        public string Desc_INE { get; set; }
        /// <summary>
        /// The day fields are ints, not bools, so any number is accepted; nothing here limits them
        /// to 0 and 1.
        /// </summary>
        public int Bit_Lunes { get; set; }
        public int Bit_Martes { get; set; }
        public int Bit_Miercoles { get; set; }
        public int Bit_Jueves { get; set; }
        public int Bit_Viernes { get; set; }
        public int Bit_Sabado { get; set; }
        public int Bit_Domingo { get; set; }
        public string Archivos_IMG { get; set; }
    }
}
