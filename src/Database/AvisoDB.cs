/*
 * Runs notice stored procedures and returns the resulting DataSet serialized to JSON, or an
 * ERROR[message] string when anything in the try throws. Both methods take the same trace
 * arguments, pAmbiente through Forma_Base, which never reach the procedure and only feed the trace
 * writes. Each builds its connection string from application settings with clave_log passed
 * through Desencriptar. Each loads the helper's parameters in order before exec and closes the
 * connection after tracing.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using webapiControl.Clases;

namespace webapiControl.Database
{
    public class AvisoDB
    {
        /// <summary>
        /// Loaded when the object is constructed, so a missing setting makes construction throw
        /// through ToString on null.
        /// </summary>
        public string lservidor = System.Configuration.ConfigurationManager.AppSettings["servidor"].ToString();
        public string lbasedatos = System.Configuration.ConfigurationManager.AppSettings["basedatos"].ToString();
        public string lusuario_log = System.Configuration.ConfigurationManager.AppSettings["usuario_log"].ToString();
        public string lclave_log = System.Configuration.ConfigurationManager.AppSettings["clave_log"].ToString();

        /// <summary>
        /// Saves one notice: ids, then title, description and footer text, then two dates and
        /// finally the Archivos string. The caller gets JSON or ERROR[...] and has to check which.
        /// </summary>
        public string Aviso_pUP(int pAmbiente, 
                                    // TraceLog
                                    string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base,
                                    int pId_Usuario, string pCve_Operacion, int pId_Aviso, int pId_Colonia, string pTitulo_Aviso, 
                                    string pDesc_Aviso, string pPiePagina_Aviso, DateTime pFEV_Aviso, DateTime pFSV_Aviso, string Archivos)
        {
            TraceLog objTraceLog = new TraceLog();

            string vResultado = string.Empty;
            DataSet dstDatos = new DataSet();
            // SQL
            SqlConnection conexion = new SqlConnection();
            // The helper is created on a connection that has no connection string yet; the string
            // is assigned as the first step in the try.
            clsStoredProcedure VR_StoreProcedure = new clsStoredProcedure(conexion);
            Encriptar_DesEncriptar.CCryptorEngine oEncriptar_DesEncriptar = new Encriptar_DesEncriptar.CCryptorEngine();
            string vDesencriptado = oEncriptar_DesEncriptar.Desencriptar(lclave_log);
            // Outside the try, so an exception from Desencriptar or from building this string is
            // neither traced nor turned into ERROR[...].
            string vCadenaConexion = "server=" + lservidor + ";database=" + lbasedatos + ";uid=" + lusuario_log + ";pwd=" + vDesencriptado;

            try
            {
                conexion.ConnectionString = vCadenaConexion;
                VR_StoreProcedure.reset();
                // No parameter names are passed, so the order of these add calls is what sets each
                // value's position.
                VR_StoreProcedure.parametros.add(pId_Usuario);
                VR_StoreProcedure.parametros.add(pCve_Operacion);

                VR_StoreProcedure.parametros.add(pId_Aviso);
                VR_StoreProcedure.parametros.add(pId_Colonia);

                VR_StoreProcedure.parametros.add(pTitulo_Aviso);
                VR_StoreProcedure.parametros.add(pDesc_Aviso);
                VR_StoreProcedure.parametros.add(pPiePagina_Aviso);
                // pFEV_Aviso and pFSV_Aviso are non-nullable DateTime, so a date always goes to
                // the procedure.
                VR_StoreProcedure.parametros.add(pFEV_Aviso);
                VR_StoreProcedure.parametros.add(pFSV_Aviso);

                VR_StoreProcedure.parametros.add(Archivos);

                dstDatos = VR_StoreProcedure.exec("Aviso_pUP ");
                objTraceLog.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, VR_StoreProcedure.sql);
                objTraceLog.GrabaTrace(pUsuario, VR_StoreProcedure.sql);
                // Skipped if a trace write throws; the catch then closes the connection only when
                // it is still open.
                conexion.Close();

                string VR_Json = Newtonsoft.Json.JsonConvert.SerializeObject(dstDatos);
                return VR_Json;
            }
            catch (Exception ex)
            {
                vResultado = "ERROR[" + ex.Message + "]";
                if (conexion.State == System.Data.ConnectionState.Open)
                    conexion.Close();

                // The failure traces carry true and the ERROR text, and GrabaError logs it
                // separately; an exception from these calls leaves the method.
                objTraceLog.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, VR_StoreProcedure.sql, true, vResultado);
                objTraceLog.GrabaTrace(pUsuario, VR_StoreProcedure.sql, true, vResultado);
                objTraceLog.GrabaError(vResultado);

                return vResultado;
            }
        }
        /// <summary>
        /// Sends only the user id, operation key, notice id and colonia id, following the same
        /// success and failure paths as Aviso_pUP.
        /// </summary>
        public string AvisoVisto_pUP(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base,
                                    int pId_Usuario, string pCve_Operacion, int pId_Aviso, int pId_Colonia)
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

                VR_StoreProcedure.parametros.add(pId_Aviso);
                VR_StoreProcedure.parametros.add(pId_Colonia);

                dstDatos = VR_StoreProcedure.exec("AvisoVisto_pUP ");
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
