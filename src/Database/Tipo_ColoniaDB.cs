/*
 * Calls Tipo_Colonia_pUP with a user id, an operation code, an id, a description and an
 * abbreviation. It returns either the JSON form of the resulting DataSet or an ERROR[...] string.
 * Each call creates its own SqlConnection, clsStoredProcedure and TraceLog, and only the four
 * configuration fields are kept on the instance.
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
    public class Tipo_ColoniaDB
    {
        public string lservidor = ConfigurationManager.AppSettings["servidor"].ToString();
        public string lbasedatos = ConfigurationManager.AppSettings["basedatos"].ToString();
        public string lusuario_log = ConfigurationManager.AppSettings["usuario_log"].ToString();
        /// <summary>
        /// lclave_log holds the encrypted form. Desencriptar is applied to it each time the method
        /// runs, not once per instance.
        /// </summary>
        public string lclave_log = ConfigurationManager.AppSettings["clave_log"].ToString();

        public string Tipo_Colonia_pUP(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base, int pId_Usuario, string pCve_Operacion, int pId_TipoColonia, string pDesc_TipoColonia, string pAbrev_TipoColonia)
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
                // The connection string is assigned inside the try, so a malformed value that
                // makes SqlConnection throw here is reported as an ERROR[...] string.
                cnx_sql.ConnectionString = con;
                spCommand.reset();


                spCommand.parametros.add(pId_Usuario);
                spCommand.parametros.add(pCve_Operacion);
                spCommand.parametros.add(pId_TipoColonia);
                spCommand.parametros.add(pDesc_TipoColonia);
                spCommand.parametros.add(pAbrev_TipoColonia);
                
                // exec is given only the procedure name here. The values come from the parametros
                // list filled above, in the order user id, operation code, id, description,
                // abbreviation.
                ds = spCommand.exec("Tipo_Colonia_pUP ");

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
