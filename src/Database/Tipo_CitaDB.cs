/*
 * Calls Tipo_Cita_pUP with a user id, an operation code, an id, a description, an abbreviation and
 * a day count. It returns the JSON of the DataSet or an ERROR[...] string. The settings fields
 * feed the connection string and clsStoredProcedure runs the call. TraceLog records the SQL text
 * together with the values passed in the first seven arguments.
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
    public class Tipo_CitaDB
    {
        public string lservidor = ConfigurationManager.AppSettings["servidor"].ToString();
        public string lbasedatos = ConfigurationManager.AppSettings["basedatos"].ToString();
        public string lusuario_log = ConfigurationManager.AppSettings["usuario_log"].ToString();
        public string lclave_log = ConfigurationManager.AppSettings["clave_log"].ToString();

        /// <summary>
        /// pCant_Dias_Vig is forwarded as given; a zero or negative count is not rejected here.
        /// </summary>
        public string Tipo_Cita_pUP(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base, int pId_Usuario, string pCve_Operacion, int pId_TipoCita, string pDesc_TipoCita, string pAbrev_TipoCita, int pCant_Dias_Vig)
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
                spCommand.parametros.add(pId_TipoCita);
                spCommand.parametros.add(pDesc_TipoCita);
                spCommand.parametros.add(pAbrev_TipoCita);
                spCommand.parametros.add(pCant_Dias_Vig);
                
                // ds starts as an empty DataSet and is replaced here by the one exec returns,
                // which becomes the JSON result.
                ds = spCommand.exec("Tipo_Cita_pUP ");

                objTraza.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, spCommand.sql);
                // Grabar Trace
                objTraza.GrabaTrace(pUsuario, spCommand.sql);

                cnx_sql.Close();



                var resultado = JsonConvert.SerializeObject(ds);
                // A caller gets JSON on success and plain text starting with ERROR[ on failure, so
                // that prefix is the only signal that tells the two apart.
                return resultado;
            }
            catch (Exception e)
            {

                res = "ERROR[" + e.Message + "]";

                if (cnx_sql.State == ConnectionState.Open)
                    cnx_sql.Close();


                objTraza.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, spCommand.sql, true, res);
                // Grabar Trace de Error
                objTraza.GrabaTrace(pUsuario, spCommand.sql, true, res);
                // GrabaError receives only res, without the user or SQL text that the two trace
                // calls already recorded.
                objTraza.GrabaError(res);
                return res;


            }
        }
    }
}
