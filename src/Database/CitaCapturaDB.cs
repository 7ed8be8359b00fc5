/*
 * Records an appointment captured for a resident through the stored-procedure helper, returning
 * the DataSet as JSON or an ERROR[message] string on failure. The connection string comes from
 * four application settings, with clave_log decrypted through Desencriptar. Session and user
 * traces take the helper's sql text on both paths, and the connection is closed after tracing.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using webapiControl.Clases;

namespace webapiControl.Database
{
    class CitaCapturaDB
    {
        /// <summary>
        /// Read at construction; ToString on a missing key's null throws before any method runs.
        /// </summary>
        public string lservidor = System.Configuration.ConfigurationManager.AppSettings["servidor"].ToString();
        public string lbasedatos = System.Configuration.ConfigurationManager.AppSettings["basedatos"].ToString();
        public string lusuario_log = System.Configuration.ConfigurationManager.AppSettings["usuario_log"].ToString();
        public string lclave_log = System.Configuration.ConfigurationManager.AppSettings["clave_log"].ToString();

        /// <summary>
        /// The resident id comes before the appointment id here, and contact fields for the
        /// visiting person plus Archivos_IMG follow the reason text.
        /// </summary>
        public string CitaCaptura_pUP(int pAmbiente, 
                                            // TraceLog
                                            string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base,
                                            int pId_Usuario, string pCve_Operacion, int pId_Residente, int pId_Cita, int pId_TipoCita, DateTime pFec_Cita, DateTime pHora_Cita,
                                            string pDesc_Motivo, string pNom_Persona, string pCelular, string peMail, string Archivos_IMG)
        {
            TraceLog objTraceLog = new TraceLog();

            string vResultado = string.Empty;
            DataSet dstDatos = new DataSet();
            // SQL
            SqlConnection conexion = new SqlConnection();
            clsStoredProcedure VR_StoreProcedure = new clsStoredProcedure(conexion);
            Encriptar_DesEncriptar.CCryptorEngine oEncriptar_DesEncriptar = new Encriptar_DesEncriptar.CCryptorEngine();
            string vDesencriptado = oEncriptar_DesEncriptar.Desencriptar(lclave_log);
            // Outside the try, so an exception here is not traced and not turned into ERROR[...].
            string vCadenaConexion = "server=" + lservidor + ";database=" + lbasedatos + ";uid=" + lusuario_log + ";pwd=" + vDesencriptado;

            try
            {
                conexion.ConnectionString = vCadenaConexion;
                VR_StoreProcedure.reset();
                VR_StoreProcedure.parametros.add(pId_Usuario);
                VR_StoreProcedure.parametros.add(pCve_Operacion);

                VR_StoreProcedure.parametros.add(pId_Residente);
                VR_StoreProcedure.parametros.add(pId_Cita);
                VR_StoreProcedure.parametros.add(pId_TipoCita);
                // Date and hour are sent as two separate DateTime values, one after the other, so
                // they must stay in that order.
                VR_StoreProcedure.parametros.add(pFec_Cita);
                VR_StoreProcedure.parametros.add(pHora_Cita);
                VR_StoreProcedure.parametros.add(pDesc_Motivo);

                // Name, mobile and email are added after the reason, keeping the positions the
                // unnamed values depend on.
                VR_StoreProcedure.parametros.add(pNom_Persona);
                VR_StoreProcedure.parametros.add(pCelular);
                VR_StoreProcedure.parametros.add(peMail);

                VR_StoreProcedure.parametros.add(Archivos_IMG);

                dstDatos = VR_StoreProcedure.exec("CitaCaptura_pUP ");
                objTraceLog.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, VR_StoreProcedure.sql);
                objTraceLog.GrabaTrace(pUsuario, VR_StoreProcedure.sql);
                conexion.Close();

                string VR_Json = Newtonsoft.Json.JsonConvert.SerializeObject(dstDatos);
                return VR_Json;
            }
            catch (Exception ex)
            {
                // For example, an exception with message X returns ERROR[X] after both failure
                // traces and GrabaError.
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
