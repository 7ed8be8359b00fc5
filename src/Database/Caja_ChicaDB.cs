/*
 * Runs the petty-cash stored procedure and returns the DataSet it produces as JSON, or an
 * ERROR[message] string on failure. The connection string comes from four application settings
 * with clave_log run through Desencriptar, and trace entries are written from the helper's sql
 * text whether the call succeeds or fails.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using webapiControl.Clases;

namespace webapiControl.Database
{
    class Caja_ChicaDB
    {
        /// <summary>
        /// Read at construction; ToString on a missing key's null value throws there.
        /// </summary>
        public string lservidor = System.Configuration.ConfigurationManager.AppSettings["servidor"].ToString();
        public string lbasedatos = System.Configuration.ConfigurationManager.AppSettings["basedatos"].ToString();
        public string lusuario_log = System.Configuration.ConfigurationManager.AppSettings["usuario_log"].ToString();
        public string lclave_log = System.Configuration.ConfigurationManager.AppSettings["clave_log"].ToString();

        /// <summary>
        /// pId_FEV and pFSV are two DateTime bounds, pImp_Maximo is a decimal amount and
        /// pId_CajaChica is added last, after the amount, not next to the user id.
        /// </summary>
        public string Caja_Chica_pUP(int pAmbiente, 
                                            // TraceLog
                                            string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base,
                                            int pId_Usuario, string pCve_Operacion, DateTime pId_FEV, DateTime pFSV, int pId_Periodo, decimal pImp_Maximo, int pId_CajaChica)
        {
            TraceLog objTraceLog = new TraceLog();

            string vResultado = string.Empty;
            DataSet dstDatos = new DataSet();
            // SQL
            SqlConnection conexion = new SqlConnection();
            clsStoredProcedure VR_StoreProcedure = new clsStoredProcedure(conexion);
            Encriptar_DesEncriptar.CCryptorEngine oEncriptar_DesEncriptar = new Encriptar_DesEncriptar.CCryptorEngine();
            string vDesencriptado = oEncriptar_DesEncriptar.Desencriptar(lclave_log);
            // Built before the try, so a failure here is not converted to ERROR[...] and is not
            // traced.
            string vCadenaConexion = "server=" + lservidor + ";database=" + lbasedatos + ";uid=" + lusuario_log + ";pwd=" + vDesencriptado;

            try
            {
                conexion.ConnectionString = vCadenaConexion;
                VR_StoreProcedure.reset();
                VR_StoreProcedure.parametros.add(pId_Usuario);
                VR_StoreProcedure.parametros.add(pCve_Operacion);

                // Positional parameters: changing the order of these adds changes what the helper
                // gets in each slot.
                VR_StoreProcedure.parametros.add(pId_FEV);
                VR_StoreProcedure.parametros.add(pFSV);
                VR_StoreProcedure.parametros.add(pId_Periodo);
                VR_StoreProcedure.parametros.add(pImp_Maximo);
                VR_StoreProcedure.parametros.add(pId_CajaChica);

                dstDatos = VR_StoreProcedure.exec("Caja_Chica_pUP ");
                objTraceLog.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, VR_StoreProcedure.sql);
                objTraceLog.GrabaTrace(pUsuario, VR_StoreProcedure.sql);
                conexion.Close();

                string VR_Json = Newtonsoft.Json.JsonConvert.SerializeObject(dstDatos);
                return VR_Json;
            }
            catch (Exception ex)
            {
                // For example, an exception with message X makes the method return ERROR[X] once
                // both traces and GrabaError have run.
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
