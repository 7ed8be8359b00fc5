namespace webapiControl.Models.Request
{
    public class UsuarioRequest
    {
        public int Id_Ambiente { get; set; }
        public string Usuario { get; set; }
        public string Clave { get; set; }
        public int Aplicacion { get; set; }
        public string Equipo { get; set; }
        public int Sesion { get; set; }
        public string Pantalla { get; set; }
        public int Id_Usuario { get; set; }
    }
}
