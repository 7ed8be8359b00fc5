/*
 * Saves an appointment through the stored-procedure helper and returns its DataSet as JSON, or an
 * ERROR[message] string when anything in the try throws. The connection string comes from
 * application settings, with clave_log passed through Desencriptar. The helper's sql text is
 * written to the session and user traces on both paths.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using webapiControl.Clases;

namespace webapiControl.Database
{
    public class CitaDB
    {
        /// <summary>
        /// A missing setting throws at construction, where ToString meets the null from
        /// AppSettings.
        /// </summary>
        public string lservidor = System.Configuration.ConfigurationManager.AppSettings["servidor"].ToString();
        public string lbasedatos = System.Configuration.ConfigurationManager.AppSettings["basedatos"].ToString();
        public string lusuario_log = System.Configuration.ConfigurationManager.AppSettings["usuario_log"].ToString();
        public string lclave_log = System.Configuration.ConfigurationManager.AppSettings["clave_log"].ToString();

        /// <summary>
        /// Unlike CitaCaptura_pUP, the appointment id and type come before the resident id, and
        /// pId_Cnsc_Cita is placed between the reason and the person's name.
        /// </summary>
        public string Cita_pUP(int pAmbiente, 
                                    // TraceLog
                                    string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base,
                                                int pId_Usuario, string pCve_Operacion, int pId_Cita, int pId_TipoCita, int pId_Residente, DateTime pFec_Cita, DateTime pHora_Cita, 
                                                string pDesc_Motivo, int pId_Cnsc_Cita, string pNom_Persona, string Archivos)
        {
            TraceLog objTraceLog = new TraceLog();

            string vResultado = string.Empty;
            DataSet dstDatos = new DataSet();
            // SQL
            SqlConnection conexion = new SqlConnection();
            clsStoredProcedure VR_StoreProcedure = new clsStoredProcedure(conexion);
            Encriptar_DesEncriptar.CCryptorEngine oEncriptar_DesEncriptar = new Encriptar_DesEncriptar.CCryptorEngine();
            string vDesencriptado = oEncriptar_DesEncriptar.Desencriptar(lclave_log);
            // Assembled outside the try, so failures here reach the caller untraced.
            string vCadenaConexion = "server=" + lservidor + ";database=" + lbasedatos + ";uid=" + lusuario_log + ";pwd=" + vDesencriptado;

            try
            {
                conexion.ConnectionString = vCadenaConexion;
                VR_StoreProcedure.reset();
                VR_StoreProcedure.parametros.add(pId_Usuario);
                VR_StoreProcedure.parametros.add(pCve_Operacion);

                VR_StoreProcedure.parametros.add(pId_Cita);
                VR_StoreProcedure.parametros.add(pId_TipoCita);
                VR_StoreProcedure.parametros.add(pId_Residente);
                // Date and hour go as two DateTime values in this order; since values carry no
                // names, swapping them swaps what the procedure receives.
                VR_StoreProcedure.parametros.add(pFec_Cita);
                VR_StoreProcedure.parametros.add(pHora_Cita);
                VR_StoreProcedure.parametros.add(pDesc_Motivo);
                VR_StoreProcedure.parametros.add(pId_Cnsc_Cita);
                VR_StoreProcedure.parametros.add(pNom_Persona);

                VR_StoreProcedure.parametros.add(Archivos);

                dstDatos = VR_StoreProcedure.exec("Cita_pUP");
                objTraceLog.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, VR_StoreProcedure.sql);
                objTraceLog.GrabaTrace(pUsuario, VR_StoreProcedure.sql);
                // Runs only if exec and both trace writes succeed; otherwise the catch closes an
                // open connection.
                conexion.Close();

                string VR_Json = Newtonsoft.Json.JsonConvert.SerializeObject(dstDatos);
                return VR_Json;
            }
            catch (Exception ex)
            {
                // The failure text is traced with true, logged by GrabaError and returned in place
                // of JSON.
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
