/*
 * Calls the Consultas_pUP stored procedure with a user id, an operation code, a date range, a year
 * and month, a bool flag and a selector value, and returns the rows as JSON. Connection settings
 * come from the AppSettings fields, and the password is decrypted on each call. The SQL text that
 * clsStoredProcedure ran is recorded through TraceLog whether the call succeeds or fails. Failures
 * come back as an ERROR[...] string, so callers must check that prefix instead of catching an
 * exception.
 */
using System;
using System.Web;
using Encriptar_DesEncriptar;
using Newtonsoft.Json;
using System.Configuration;
using System.Data.SqlClient;
using System.Data;
using webapiControl.Clases;


namespace webapiControl.Database
{
    class ReporteDB
    {
        public string lservidor = ConfigurationManager.AppSettings["servidor"].ToString();
        public string lbasedatos = ConfigurationManager.AppSettings["basedatos"].ToString();
        public string lusuario_log = ConfigurationManager.AppSettings["usuario_log"].ToString();
        public string lclave_log = ConfigurationManager.AppSettings["clave_log"].ToString();

        /// <summary>
        /// No check is made here that pFec_Ini precedes pFec_Fin or that pMes is a valid month. The
        /// values go to the procedure exactly as given.
        /// </summary>
        public string Consultas_pUP(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base, int pId_Usuario, string pCve_Operacion, DateTime pFec_Ini, DateTime pFec_Fin, int pAño, int pMes, bool pBit_CajaChica, int pValor_Combo)
        {

            TraceLog objTraza = new TraceLog();
            string res = string.Empty;
            
            DataSet ds = new DataSet();


            SqlConnection cnx_sql = new SqlConnection();
            clsStoredProcedure spCommand = new clsStoredProcedure(cnx_sql);


            CCryptorEngine objEncryptor = new CCryptorEngine();
            string clave_desencriptar = objEncryptor.Desencriptar(lclave_log);

            string con = "server=" + lservidor + ";database=" + lbasedatos + ";uid=" + lusuario_log + ";pwd=" + clave_desencriptar;


            try
            {
                cnx_sql.ConnectionString = con;
                spCommand.reset();


                spCommand.parametros.add(pId_Usuario);
                spCommand.parametros.add(pCve_Operacion);
                spCommand.parametros.add(pFec_Ini);
                spCommand.parametros.add(pFec_Fin);
                spCommand.parametros.add(pAño);
                spCommand.parametros.add(pMes);
                spCommand.parametros.add(pBit_CajaChica);
                spCommand.parametros.add(pValor_Combo);
                
                ds = spCommand.exec("Consultas_pUP ");

                objTraza.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, spCommand.sql);
                // Grabar Trace
                objTraza.GrabaTrace(pUsuario, spCommand.sql);

                // Closing comes after tracing. The DataSet is disconnected once filled, so
                // serializing it below needs no open connection.
                cnx_sql.Close();



                var resultado = JsonConvert.SerializeObject(ds);
                return resultado;
            }
            catch (Exception e)
            {

                // For example, an exception whose message is Timeout expired becomes the string
                // ERROR[Timeout expired], which is both logged and returned.
                res = "ERROR[" + e.Message + "]";

                if (cnx_sql.State == ConnectionState.Open)
                    cnx_sql.Close();


                objTraza.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, spCommand.sql, true, res);
                // Grabar Trace de Error
                objTraza.GrabaTrace(pUsuario, spCommand.sql, true, res);
                objTraza.GrabaError(res);
                return res;


            }
        }
    }
}
