/*
 * Runs a single stored procedure under the configured service login, decrypting the password
 * setting on each call. It returns the DataSet as JSON, or an ERROR[...] string on a caught
 * exception. The caller's credentials feed only the trace entries.
 */
using Encriptar_DesEncriptar;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using webapiControl.Clases;
using Newtonsoft.Json;

namespace webapiControl.Database
{
    public class MarketPlaceDB
    {
        public String lservidor = System.Configuration.ConfigurationManager.AppSettings["servidor"].ToString();
        public String lbasedatos = System.Configuration.ConfigurationManager.AppSettings["basedatos"].ToString();
        public string lusuario_log = System.Configuration.ConfigurationManager.AppSettings["usuario_log"].ToString();
        public string lclave_log = System.Configuration.ConfigurationManager.AppSettings["clave_log"].ToString();

        public string MarketPlace_pUP(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base, int pId_Usuario, string pCve_Operacion, int pId_Colonia, int pId_Categoria)
        {

            TraceLog Log = new TraceLog();
            string serror = string.Empty;
            DataSet ds = new DataSet();
            SqlConnection _conexion_log = new SqlConnection();
            clsStoredProcedure sp = new clsStoredProcedure(_conexion_log);
            CCryptorEngine encryp = new CCryptorEngine();
            // This is outside the try, so a decryption failure propagates as an exception.
            String clave_desencriptar = encryp.Desencriptar(lclave_log);
            string conexion = "server=" + lservidor + ";database=" + lbasedatos + ";uid=" + lusuario_log + ";pwd=" + clave_desencriptar;


            try
            {

                _conexion_log.ConnectionString = conexion;

                sp.reset();
                // Four positional values: pId_Usuario, pCve_Operacion, pId_Colonia, pId_Categoria,
                // in that order.
                sp.parametros.add(pId_Usuario);
                sp.parametros.add(pCve_Operacion);
                sp.parametros.add(pId_Colonia);
                sp.parametros.add(pId_Categoria);
                // The procedure executed is MarketPlaceDB_pUP, with the trailing space as in the
                // other classes. sp.sql after this call is what both trace entries record.
                ds = sp.exec("MarketPlaceDB_pUP ");
                Log.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, sp.sql);
                Log.GrabaTrace(pUsuario, sp.sql);
                _conexion_log.Close();

                string json_dataTable1 = JsonConvert.SerializeObject(ds);
                return json_dataTable1;

            }
            catch (Exception ex)
            {
                // On failure the connection is closed only if Open, both traces and the error log
                // get the ERROR[...] text, and that text is returned.
                serror = "ERROR[" + ex.Message + "]";
                if (_conexion_log.State == ConnectionState.Open) _conexion_log.Close();
                Log.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, sp.sql, true, serror);
                Log.GrabaTrace(pUsuario, sp.sql, true, serror);
                Log.GrabaError(serror);
                return serror;

            }


        }

    }

}
