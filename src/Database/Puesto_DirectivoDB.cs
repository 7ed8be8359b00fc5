/*
 * Runs the Puesto_Directivo_pUP stored procedure with a user id, an operation code, an id, a
 * description and an abbreviation. It returns either the JSON form of the resulting DataSet or an
 * ERROR[...] string. Connection settings are read from AppSettings once per instance, while each
 * call builds a fresh connection and clsStoredProcedure. The executed SQL text is logged through
 * TraceLog on both outcomes, and nothing thrown inside the try escapes the method.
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
    /// Declared without an access modifier, so it is internal to its assembly.
    /// </summary>
    class Puesto_DirectivoDB
    {
        public string lservidor = ConfigurationManager.AppSettings["servidor"].ToString();
        public string lbasedatos = ConfigurationManager.AppSettings["basedatos"].ToString();
        public string lusuario_log = ConfigurationManager.AppSettings["usuario_log"].ToString();
        public string lclave_log = ConfigurationManager.AppSettings["clave_log"].ToString();

        public string Puesto_Directivo_pUP(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base, int pId_Usuario, string pCve_Operacion, int pId_PuestoDirectivo, string pDesc_PuestoDirectivo, string pAbrev_PuestoDirectivo)
        {

            TraceLog objTraza = new TraceLog();
            string res = string.Empty;
            
            DataSet ds = new DataSet();


            SqlConnection cnx_sql = new SqlConnection();
            clsStoredProcedure spCommand = new clsStoredProcedure(cnx_sql);


            CCryptorEngine objEncryptor = new CCryptorEngine();
            // Decryption happens before the try, so an exception here reaches the caller directly
            // and is not written to the error log.
            string clave_desencriptar = objEncryptor.Desencriptar(lclave_log);

            string con = "server=" + lservidor + ";database=" + lbasedatos + ";uid=" + lusuario_log + ";pwd=" + clave_desencriptar;


            try
            {
                cnx_sql.ConnectionString = con;
                spCommand.reset();


                // Values are added without names, so their position is all that ties each one to a
                // procedure parameter. Reordering these lines shifts every value after the change.
                spCommand.parametros.add(pId_Usuario);
                spCommand.parametros.add(pCve_Operacion);
                spCommand.parametros.add(pId_PuestoDirectivo);
                spCommand.parametros.add(pDesc_PuestoDirectivo);
                spCommand.parametros.add(pAbrev_PuestoDirectivo);
                
                ds = spCommand.exec("Puesto_Directivo_pUP ");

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
