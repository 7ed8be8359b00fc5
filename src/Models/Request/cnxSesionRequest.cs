/*
 * Carries only the oEntrada block, which is null if not set.
 */
namespace webapiControl.Models.Request
{
    public class cnxSesionRequest
    {
        public EntradaRequest oEntrada { get; set; }
    }
}
