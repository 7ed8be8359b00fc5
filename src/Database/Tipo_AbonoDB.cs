/*
 * Calls the Tipo_Abono_pUP stored procedure with a user id, an operation code, an id, a
 * description and an abbreviation. It returns the JSON of the resulting DataSet or an ERROR[...]
 * string. Each call builds its own connection and clsStoredProcedure from the four AppSettings
 * fields, so an instance holds no state between calls besides those settings.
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
    /// <summary>
    /// Public, unlike Mesa_DirectivaDB, ResidenciaDB and the other classes in this namespace
    /// declared without a modifier.
    /// </summary>
    public class Tipo_AbonoDB
    {
        public string lservidor = ConfigurationManager.AppSettings["servidor"].ToString();
        public string lbasedatos = ConfigurationManager.AppSettings["basedatos"].ToString();
        public string lusuario_log = ConfigurationManager.AppSettings["usuario_log"].ToString();
        public string lclave_log = ConfigurationManager.AppSettings["clave_log"].ToString();

        public string Tipo_Abono_pUP(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base, int pId_Usuario, string pCve_Operacion, int pId_TipoAbono, string pDesc_TipoAbono, string pAbrev_TipoAbono)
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
                // pId_TipoAbono is an int and the description and abbreviation are strings. None
                // are validated here, so a zero id or an empty description reaches the procedure
                // unchanged.
                spCommand.parametros.add(pId_TipoAbono);
                spCommand.parametros.add(pDesc_TipoAbono);
                spCommand.parametros.add(pAbrev_TipoAbono);
                
                ds = spCommand.exec("Tipo_Abono_pUP ");

                objTraza.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, spCommand.sql);
                // Grabar Trace
                objTraza.GrabaTrace(pUsuario, spCommand.sql);

                // On success the connection is closed explicitly. If anything earlier in the try
                // throws, this line is skipped and the catch closes an open connection instead.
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
