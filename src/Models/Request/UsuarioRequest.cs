namespace webapiControl.Models.Request
{
    /// <summary>
    /// The sign-in fields themselves (AccesoController reads them straight from the request) and
    /// the user that the call is about.
    /// </summary>
    public class UsuarioRequest : EntradaRequest
    {
        public int Id_Usuario { get; set; }
    }
}
