/*
 * Runs the category stored procedure and returns its DataSet as JSON, or an ERROR[message] string
 * on failure. The connection string comes from application settings with clave_log passed through
 * Desencriptar. The helper's sql text is written to the session and user traces after the call,
 * flagged as an error when the try fails.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using webapiControl.Clases;

namespace webapiControl.Database
{
    public class CategoriaDB
    {
        /// <summary>
        /// Each setting is read when the object is created, and a missing one throws there.
        /// </summary>
        public string lservidor = System.Configuration.ConfigurationManager.AppSettings["servidor"].ToString();
        public string lbasedatos = System.Configuration.ConfigurationManager.AppSettings["basedatos"].ToString();
        public string lusuario_log = System.Configuration.ConfigurationManager.AppSettings["usuario_log"].ToString();
        public string lclave_log = System.Configuration.ConfigurationManager.AppSettings["clave_log"].ToString();

        /// <summary>
        /// Only the category id, description, abbreviation and Archivos follow the user id and
        /// operation key; the parameters before pId_Usuario go to the trace calls alone.
        /// </summary>
        public string Categoria_pUP(int pAmbiente, 
                                    // TraceLog
                                    string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base,
                                    int pId_Usuario, string pCve_Operacion, int pId_Categoria, string pDesc_Categoria, 
                                    string pAbrev_Categoria, string Archivos)
        {
            TraceLog objTraceLog = new TraceLog();

            string vResultado = string.Empty;
            DataSet dstDatos = new DataSet();
            // SQL
            SqlConnection conexion = new SqlConnection();
            clsStoredProcedure VR_StoreProcedure = new clsStoredProcedure(conexion);
            Encriptar_DesEncriptar.CCryptorEngine oEncriptar_DesEncriptar = new Encriptar_DesEncriptar.CCryptorEngine();
            string vDesencriptado = oEncriptar_DesEncriptar.Desencriptar(lclave_log);
            // Built outside the try, so a failure here reaches the caller directly.
            string vCadenaConexion = "server=" + lservidor + ";database=" + lbasedatos + ";uid=" + lusuario_log + ";pwd=" + vDesencriptado;

            try
            {
                conexion.ConnectionString = vCadenaConexion;
                VR_StoreProcedure.reset();
                VR_StoreProcedure.parametros.add(pId_Usuario);
                VR_StoreProcedure.parametros.add(pCve_Operacion);

                // Positional adds: moving any line changes which value the procedure sees in each
                // slot.
                VR_StoreProcedure.parametros.add(pId_Categoria);
                VR_StoreProcedure.parametros.add(pDesc_Categoria);
                VR_StoreProcedure.parametros.add(pAbrev_Categoria);

                VR_StoreProcedure.parametros.add(Archivos);

                dstDatos = VR_StoreProcedure.exec("Categoria_pUP ");
                objTraceLog.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, VR_StoreProcedure.sql);
                objTraceLog.GrabaTrace(pUsuario, VR_StoreProcedure.sql);
                conexion.Close();

                string VR_Json = Newtonsoft.Json.JsonConvert.SerializeObject(dstDatos);
                return VR_Json;
            }
            catch (Exception ex)
            {
                // The ERROR text is traced with true, logged by GrabaError and returned instead of
                // JSON.
                vResultado = "ERROR[" + ex.Message + "]";
                if (conexion.State == System.Data.ConnectionState.Open)
                    conexion.Close();

                objTraceLog.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, VR_StoreProcedure.sql, true, vResultado);
                objTraceLog.GrabaTrace(pUsuario, VR_StoreProcedure.sql, true, vResultado);
                objTraceLog.GrabaError(vResultado);

                return vResultado;
            }
        }

    }
}
