/*
 * Holds one colonia request. Imp_Inicial is a double, unlike the decimal amounts of the cargo
 * requests. CP_Colonia is an int, so any leading zero is not kept.
 */
namespace webapiControl.Models.Request
{
    public class ColoniaRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_Colonia { get; set; }
        public int Id_TipoColonia { get; set; }
        public string Nom_Colonia { get; set; }
        public string Desc_Colonia { get; set; }
        public string Ciudad_Colonia { get; set; }
        public string Estado_Colonia { get; set; }
        public double Imp_Inicial { get; set; }
        public int CP_Colonia { get; set; }
        public string Archivos_IMG { get; set; }
    }
}
