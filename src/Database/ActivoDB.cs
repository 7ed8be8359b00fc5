/*
 * Exposes one operation that sends six values to the Activo_pUP stored procedure and returns the
 * resulting DataSet serialized as JSON. It sets the connection string, resets and fills
 * clsStoredProcedure's parameter list, executes, writes the session and general traces from
 * apl.sql, and closes the connection. Exceptions inside the try block come back as an
 * ERROR[message] string after being traced and logged.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using Newtonsoft.Json;
using webapiControl.Clases;

namespace webapiControl.Database
{
    public class ActivoDB
    {
        /// <summary>
        /// Read at construction; a missing setting throws there, before any call.
        /// </summary>
        public string lservidor = ConfigurationManager.AppSettings["servidor"].ToString();
        public string lbasedatos = ConfigurationManager.AppSettings["basedatos"].ToString();
        public string lusuario_log = ConfigurationManager.AppSettings["usuario_log"].ToString();
        public string lclave_log = ConfigurationManager.AppSettings["clave_log"].ToString();

        /// <summary>
        /// Arguments up to Forma_Base feed only the traces. pId_Usuario, pCve_Operacion,
        /// pId_Activo, pId_Colonia, pDesc_Activo and Archivos are sent to the procedure.
        /// </summary>
        public string Activo_pUP(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion,
                                 string Forma_Base, int pId_Usuario, string pCve_Operacion, int pId_Activo, int pId_Colonia, string pDesc_Activo, string Archivos)
        {

            TraceLog LogTrace = new TraceLog();
            string jsonReturn = string.Empty;
            DataSet odataresult = new DataSet();
            SqlConnection miConexion = new SqlConnection();
            clsStoredProcedure apl = new clsStoredProcedure(miConexion);

            Encriptar_DesEncriptar.CCryptorEngine objEncryptor = new Encriptar_DesEncriptar.CCryptorEngine();
            string lpClave = objEncryptor.Desencriptar(lclave_log);
            // Connects with the configured login and the password produced by Desencriptar, not
            // with the caller's credentials.
            string cadenaConexion = "server=" + lservidor + ";" + "database=" + lbasedatos + ";" + "uid=" + lusuario_log + ";" + "pwd=" + lpClave;

            try
            {
                miConexion.ConnectionString = cadenaConexion;
                apl.reset();
                // Values are unnamed, so this order decides which procedure argument each one
                // fills.
                apl.parametros.add(pId_Usuario);
                apl.parametros.add(pCve_Operacion);
                apl.parametros.add(pId_Activo);
                apl.parametros.add(pId_Colonia);
                apl.parametros.add(pDesc_Activo);
                apl.parametros.add(Archivos);

                odataresult = apl.exec("Activo_pUP ");

                LogTrace.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, apl.sql);
                LogTrace.GrabaTrace(pUsuario, apl.sql);
                miConexion.Close();
                // Every table the procedure returns is serialized, keyed by table name.
                string returnValue = JsonConvert.SerializeObject(odataresult);
                return returnValue;

            }

            catch (Exception ex)
            {
                // The connection is closed only if it is still open; the error is then traced,
                // logged and returned instead of thrown.
                jsonReturn = "ERROR[" + ex.Message + "]";
                if (miConexion.State == ConnectionState.Open) miConexion.Close();
                LogTrace.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, apl.sql, true, jsonReturn);
                LogTrace.GrabaTrace(pUsuario, apl.sql, true, jsonReturn);
                LogTrace.GrabaError(jsonReturn);
                return jsonReturn;

            }

        }

    }

}
