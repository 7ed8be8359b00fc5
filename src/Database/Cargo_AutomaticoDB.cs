/*
 * Runs the automatic-charge stored procedure and returns its DataSet as JSON text, or
 * ERROR[message] when the try fails. Settings read at construction form the connection string,
 * with clave_log decrypted through Desencriptar. The helper is loaded with ordered values,
 * executed, and its sql text is written to the session and user traces before the connection
 * closes.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using webapiControl.Clases;

namespace webapiControl.Database
{
    class Cargo_AutomaticoDB
    {
        /// <summary>
        /// A missing key throws during construction, because ToString is called on the null
        /// AppSettings returns.
        /// </summary>
        public string lservidor = System.Configuration.ConfigurationManager.AppSettings["servidor"].ToString();
        public string lbasedatos = System.Configuration.ConfigurationManager.AppSettings["basedatos"].ToString();
        public string lusuario_log = System.Configuration.ConfigurationManager.AppSettings["usuario_log"].ToString();
        public string lclave_log = System.Configuration.ConfigurationManager.AppSettings["clave_log"].ToString();

        /// <summary>
        /// Sends the charge type id, a start and end DateTime, the calendar id, the decimal amount
        /// and finally pId_CargoAuto, after the user id and operation key.
        /// </summary>
        public string Cargo_Automatico_pUP(int pAmbiente, 
                                            // TraceLog
                                            string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base,
                                            int pId_Usuario, string pCve_Operacion, int pId_TipoCargo, DateTime pId_FEV_Cargo, DateTime pFSV_Cargo, 
                                            int pId_Calendario, decimal pImp_Cargo, int pId_CargoAuto)
        {
            TraceLog objTraceLog = new TraceLog();

            string vResultado = string.Empty;
            DataSet dstDatos = new DataSet();
            // SQL
            SqlConnection conexion = new SqlConnection();
            clsStoredProcedure VR_StoreProcedure = new clsStoredProcedure(conexion);
            Encriptar_DesEncriptar.CCryptorEngine oEncriptar_DesEncriptar = new Encriptar_DesEncriptar.CCryptorEngine();
            string vDesencriptado = oEncriptar_DesEncriptar.Desencriptar(lclave_log);
            // Assembled outside the try, so an exception here reaches the caller untraced.
            string vCadenaConexion = "server=" + lservidor + ";database=" + lbasedatos + ";uid=" + lusuario_log + ";pwd=" + vDesencriptado;

            try
            {
                conexion.ConnectionString = vCadenaConexion;
                VR_StoreProcedure.reset();
                VR_StoreProcedure.parametros.add(pId_Usuario);
                VR_StoreProcedure.parametros.add(pCve_Operacion);

                // Order matters here: values carry no names, so swapping the two date adds would
                // swap what the procedure receives.
                VR_StoreProcedure.parametros.add(pId_TipoCargo);
                VR_StoreProcedure.parametros.add(pId_FEV_Cargo);
                VR_StoreProcedure.parametros.add(pFSV_Cargo);
                VR_StoreProcedure.parametros.add(pId_Calendario);
                VR_StoreProcedure.parametros.add(pImp_Cargo);
                VR_StoreProcedure.parametros.add(pId_CargoAuto);

                dstDatos = VR_StoreProcedure.exec("Cargo_Automatico_pUP ");
                objTraceLog.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, VR_StoreProcedure.sql);

                objTraceLog.GrabaTrace(pUsuario, VR_StoreProcedure.sql);
                // Runs only when exec and both traces succeed; otherwise the catch closes an open
                // connection.
                conexion.Close();

                string VR_Json = Newtonsoft.Json.JsonConvert.SerializeObject(dstDatos);
                return VR_Json;
            }
            catch (Exception ex)
            {
                // On failure the ERROR text is traced with true, logged by GrabaError and
                // returned.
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
