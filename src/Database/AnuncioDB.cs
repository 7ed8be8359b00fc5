/*
 * Runs announcement stored procedures through the shared stored-procedure helper and hands back
 * their result sets as JSON text. Each method builds a connection string from four application
 * settings, with clave_log passed through Desencriptar first. It then loads the helper's parameter
 * list in a fixed order and calls exec with the procedure name. After a good call it writes a
 * session trace and a user trace with the helper's sql text, closes the connection and serializes
 * the DataSet with Json.NET. Any exception inside the try becomes an ERROR[message] string, traced
 * as a failure.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using webapiControl.Clases;

namespace webapiControl.Database
{
    public class AnuncioDB
    {
        /// <summary>
        /// Each of these four settings is read when an instance is constructed, and they are the
        /// only inputs to the connection string. AppSettings gives null for a missing key, so
        /// ToString makes construction throw instead of letting a method fail later.
        /// </summary>
        public string lservidor = System.Configuration.ConfigurationManager.AppSettings["servidor"].ToString();
        public string lbasedatos = System.Configuration.ConfigurationManager.AppSettings["basedatos"].ToString();
        public string lusuario_log = System.Configuration.ConfigurationManager.AppSettings["usuario_log"].ToString();
        public string lclave_log = System.Configuration.ConfigurationManager.AppSettings["clave_log"].ToString();

        /// <summary>
        /// Only pId_Usuario and the parameters after it reach the procedure; pAmbiente through
        /// Forma_Base feed the trace calls alone. The result is either JSON or an ERROR[...]
        /// string, so callers must inspect the text to tell them apart.
        /// </summary>
        public string Anuncio_pUP(int pAmbiente, 
                                    // TraceLog
                                    string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base,
                                    int pId_Usuario, string pCve_Operacion, int pId_Anuncio, int pId_Colonia, int pId_Residente, int pId_Categoria,
                                    string pTitulo_Anuncio, string pDesc_Anuncio, string pPiePagina_Anuncio, DateTime pFEV_Anuncio, DateTime pFSV_Anuncio,
                                    string pTelefono_Contacto, string peMail_Contacto, Boolean pBit_AnuncioExterno, string Archivos)
        {
            TraceLog objTraceLog = new TraceLog();

            string vResultado = string.Empty;
            DataSet dstDatos = new DataSet();
            // SQL
            SqlConnection conexion = new SqlConnection();
            // The helper gets the connection before the connection has a connection string; that
            // string is assigned inside the try, so it must be in place before exec runs.
            clsStoredProcedure VR_StoreProcedure = new clsStoredProcedure(conexion);
            Encriptar_DesEncriptar.CCryptorEngine oEncriptar_DesEncriptar = new Encriptar_DesEncriptar.CCryptorEngine();
            // Decryption and string assembly sit outside the try, so an exception here reaches the
            // caller directly, untraced, and not as an ERROR[...] result.
            string vDesencriptado = oEncriptar_DesEncriptar.Desencriptar(lclave_log);
            string vCadenaConexion = "server=" + lservidor + ";database=" + lbasedatos + ";uid=" + lusuario_log + ";pwd=" + vDesencriptado;

            try
            {
                conexion.ConnectionString = vCadenaConexion;
                VR_StoreProcedure.reset();
                // Values are added without names, so reordering these calls changes which value
                // the helper receives in each position.
                VR_StoreProcedure.parametros.add(pId_Usuario);
                VR_StoreProcedure.parametros.add(pCve_Operacion);

                VR_StoreProcedure.parametros.add(pId_Anuncio);
                VR_StoreProcedure.parametros.add(pId_Colonia);
                VR_StoreProcedure.parametros.add(pId_Residente); VR_StoreProcedure.parametros.add(pId_Categoria);

                VR_StoreProcedure.parametros.add(pTitulo_Anuncio);
                VR_StoreProcedure.parametros.add(pDesc_Anuncio);
                VR_StoreProcedure.parametros.add(pPiePagina_Anuncio);
                // Both dates are non-nullable DateTime, so some date is always sent even when the
                // caller has no real one.
                VR_StoreProcedure.parametros.add(pFEV_Anuncio);
                VR_StoreProcedure.parametros.add(pFSV_Anuncio);

                VR_StoreProcedure.parametros.add(pTelefono_Contacto);
                VR_StoreProcedure.parametros.add(peMail_Contacto);
                VR_StoreProcedure.parametros.add(pBit_AnuncioExterno);

                VR_StoreProcedure.parametros.add(Archivos);

                dstDatos = VR_StoreProcedure.exec("Anuncio_pUP ");
                objTraceLog.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, VR_StoreProcedure.sql);
                objTraceLog.GrabaTrace(pUsuario, VR_StoreProcedure.sql);
                // Close runs only after both trace writes succeed; if either throws, the catch
                // closes the connection when it is still open.
                conexion.Close();

                string VR_Json = Newtonsoft.Json.JsonConvert.SerializeObject(dstDatos);
                return VR_Json;
            }
            catch (Exception ex)
            {
                vResultado = "ERROR[" + ex.Message + "]";
                if (conexion.State == System.Data.ConnectionState.Open)
                    conexion.Close();

                // Passing true with the ERROR text marks both traces as failed, and GrabaError
                // records the text again; an exception thrown by these calls escapes the method.
                objTraceLog.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, VR_StoreProcedure.sql, true, vResultado);
                objTraceLog.GrabaTrace(pUsuario, VR_StoreProcedure.sql, true, vResultado);
                objTraceLog.GrabaError(vResultado);

                return vResultado;
            }
        }
        /// <summary>
        /// Marks an announcement as seen, sending only the user id, operation key, announcement id
        /// and colonia id, with the same trace and error handling as Anuncio_pUP.
        /// </summary>
        public string AnuncioVisto_pUP(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base,
                                    int pId_Usuario, string pCve_Operacion, int pId_Anuncio, int pId_Colonia)
        {
            TraceLog objTraceLog = new TraceLog();

            string vResultado = string.Empty;
            DataSet dstDatos = new DataSet();
            // SQL
            SqlConnection conexion = new SqlConnection();
            clsStoredProcedure VR_StoreProcedure = new clsStoredProcedure(conexion);
            Encriptar_DesEncriptar.CCryptorEngine oEncriptar_DesEncriptar = new Encriptar_DesEncriptar.CCryptorEngine();
            string vDesencriptado = oEncriptar_DesEncriptar.Desencriptar(lclave_log);
            string vCadenaConexion = "server=" + lservidor + ";database=" + lbasedatos + ";uid=" + lusuario_log + ";pwd=" + vDesencriptado;

            try
            {
                conexion.ConnectionString = vCadenaConexion;
                VR_StoreProcedure.reset();
                VR_StoreProcedure.parametros.add(pId_Usuario);
                VR_StoreProcedure.parametros.add(pCve_Operacion);

                VR_StoreProcedure.parametros.add(pId_Anuncio);
                VR_StoreProcedure.parametros.add(pId_Colonia);

                dstDatos = VR_StoreProcedure.exec("AnuncioVisto_pUP ");
                objTraceLog.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, VR_StoreProcedure.sql);
                objTraceLog.GrabaTrace(pUsuario, VR_StoreProcedure.sql);
                conexion.Close();

                string VR_Json = Newtonsoft.Json.JsonConvert.SerializeObject(dstDatos);
                return VR_Json;
            }
            catch (Exception ex)
            {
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
