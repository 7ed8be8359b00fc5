/*
 * Calls the Mesa_Directiva_pUP stored procedure with nine values (a user id, an operation code,
 * two ids, a name, two phone numbers, an email and an Archivos string) and returns the resulting
 * DataSet as JSON text. The four settings fields are read when the object is built. The method
 * then decrypts the password, builds a connection string, runs the call through
 * clsStoredProcedure, records the SQL text through TraceLog and serializes the result. An
 * exception inside the try is written to the trace and error logs and comes back as an ERROR[...]
 * string rather than being thrown.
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
    class Mesa_DirectivaDB
    {
        /// <summary>
        /// Read from AppSettings when the object is constructed. The indexer yields null for a
        /// missing key, so ToString throws and construction fails before any method can run.
        /// </summary>
        public string lservidor = ConfigurationManager.AppSettings["servidor"].ToString();
        public string lbasedatos = ConfigurationManager.AppSettings["basedatos"].ToString();
        public string lusuario_log = ConfigurationManager.AppSettings["usuario_log"].ToString();
        /// <summary>
        /// Holds the password in encrypted form. It is only used after Desencriptar turns it into
        /// the clear value placed in the connection string.
        /// </summary>
        public string lclave_log = ConfigurationManager.AppSettings["clave_log"].ToString();

        /// <summary>
        /// The first seven arguments go only to the trace calls. The procedure receives the nine
        /// values from pId_Usuario onward.
        /// </summary>
        public string Mesa_Directiva_pUP(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base, int pId_Usuario, string pCve_Operacion, int pId_PuestoDirectivo, int pId_Colonia, string pNombre_Completo, string pTelefono_Fijo, string pTelefono_Celular, string peMail, string Archivos)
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
                spCommand.parametros.add(pId_PuestoDirectivo);
                spCommand.parametros.add(pId_Colonia);
                spCommand.parametros.add(pNombre_Completo);
                spCommand.parametros.add(pTelefono_Fijo);
                spCommand.parametros.add(pTelefono_Celular);
                spCommand.parametros.add(peMail);
                spCommand.parametros.add(Archivos);
                
                ds = spCommand.exec("Mesa_Directiva_pUP ");

                objTraza.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, spCommand.sql);
                // Grabar Trace
                objTraza.GrabaTrace(pUsuario, spCommand.sql);

                cnx_sql.Close();



                var resultado = JsonConvert.SerializeObject(ds);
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
                objTraza.GrabaError(res);
                return res;


            }
        }
    }
}
