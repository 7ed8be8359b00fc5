/*
 * Saves a charge through the shared stored-procedure helper and returns the resulting DataSet as
 * JSON, or ERROR[message] if anything in the try throws. The connection string is assembled from
 * four application settings, with clave_log passed through Desencriptar. On both paths the
 * helper's sql text goes to the session and user traces, and failures are logged by GrabaError
 * too.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using webapiControl.Clases;

namespace webapiControl.Database
{
    class CargosDB
    {
        /// <summary>
        /// Read at construction; ToString on the null from a missing key makes the constructor
        /// throw.
        /// </summary>
        public string lservidor = System.Configuration.ConfigurationManager.AppSettings["servidor"].ToString();
        public string lbasedatos = System.Configuration.ConfigurationManager.AppSettings["basedatos"].ToString();
        public string lusuario_log = System.Configuration.ConfigurationManager.AppSettings["usuario_log"].ToString();
        public string lclave_log = System.Configuration.ConfigurationManager.AppSettings["clave_log"].ToString();

        /// <summary>
        /// pAmbiente through Forma_Base serve only the trace calls; the charge fields from
        /// pId_Cnsc_Cargo to Archivos are sent to the procedure in signature order.
        /// </summary>
        public string Cargos_pUP(int pAmbiente, 
                                            // TraceLog
                                            string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base,
                                            int pId_Usuario, string pCve_Operacion, int pId_Cnsc_Cargo, int pId_Colonia, int pId_Residencia, DateTime pFec_Movimiento, int pId_TipoCargo, decimal pImp_Cargo, 
                                            bool pBit_Pagado, DateTime pFec_Pago, bool pBit_CajaChica, string pReferencia, string pObservaciones, string Archivos)
        {
            TraceLog objTraceLog = new TraceLog();

            string vResultado = string.Empty;
            DataSet dstDatos = new DataSet();
            // SQL
            SqlConnection conexion = new SqlConnection();
            clsStoredProcedure VR_StoreProcedure = new clsStoredProcedure(conexion);
            Encriptar_DesEncriptar.CCryptorEngine oEncriptar_DesEncriptar = new Encriptar_DesEncriptar.CCryptorEngine();
            string vDesencriptado = oEncriptar_DesEncriptar.Desencriptar(lclave_log);
            // Outside the try, so errors from decryption or string assembly escape untraced.
            string vCadenaConexion = "server=" + lservidor + ";database=" + lbasedatos + ";uid=" + lusuario_log + ";pwd=" + vDesencriptado;
            try
            {
                conexion.ConnectionString = vCadenaConexion;
                VR_StoreProcedure.reset();
                VR_StoreProcedure.parametros.add(pId_Usuario);
                VR_StoreProcedure.parametros.add(pCve_Operacion);

                VR_StoreProcedure.parametros.add(pId_Cnsc_Cargo);
                VR_StoreProcedure.parametros.add(pId_Colonia);
                VR_StoreProcedure.parametros.add(pId_Residencia);
                VR_StoreProcedure.parametros.add(pFec_Movimiento);
                VR_StoreProcedure.parametros.add(pId_TipoCargo);
                VR_StoreProcedure.parametros.add(pImp_Cargo);

                // pFec_Pago is a non-nullable DateTime, so a payment date is sent even when
                // pBit_Pagado is false; how the procedure treats it is up to the procedure.
                VR_StoreProcedure.parametros.add(pBit_Pagado);
                VR_StoreProcedure.parametros.add(pFec_Pago);
                VR_StoreProcedure.parametros.add(pBit_CajaChica);

                // Reference and notes are strings added after the three payment values and before
                // Archivos; values carry no names, so this order fixes each one's position.
                VR_StoreProcedure.parametros.add(pReferencia);
                VR_StoreProcedure.parametros.add(pObservaciones);

                VR_StoreProcedure.parametros.add(Archivos);

                dstDatos = VR_StoreProcedure.exec("Cargos_pUP ");
                objTraceLog.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, VR_StoreProcedure.sql);

                objTraceLog.GrabaTrace(pUsuario, VR_StoreProcedure.sql);
                // Skipped when a trace write throws; the catch then closes the connection if it is
                // still open.
                conexion.Close();

                string VR_Json = Newtonsoft.Json.JsonConvert.SerializeObject(dstDatos);
                return VR_Json;
            }
            catch (Exception ex)
            {
                // A message of X yields ERROR[X], which callers must tell apart from JSON by its
                // text.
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
