/*
 * Fetches list data for a named table through one stored procedure and returns it as JSON text, or
 * as an ERROR[...] string when the call fails. The method decrypts the configured password, builds
 * the connection string and binds the user id and the table name. It then executes, records
 * session and operation traces with the SQL text held by the helper, and closes the connection
 * before serializing.
 */
using System;
using System.Web;
using webapiControl.Clases;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;


namespace webapiControl.Database
{
    internal class ComboDB
    {
        // variables de acceso a la base de datos SQL
        public string lservidor = ConfigurationManager.AppSettings["servidor"].ToString();
        public string lbasedatos = ConfigurationManager.AppSettings["basedatos"].ToString();
        public string lusuario_log = ConfigurationManager.AppSettings["usuario_log"].ToString();
        public string lclave_log = ConfigurationManager.AppSettings["clave_log"].ToString();
        public string ListarDatosCombo_pUP(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo,

            int Id_Num_cnxSesion, string Forma_Base, int pId_Usuario, string pNom_Tabla)
        {
            TraceLog cTrace = new TraceLog();
            string mensaje = string.Empty;
            DataSet ds = new DataSet();
            System.Data.SqlClient.SqlConnection lconexion = new SqlConnection();
            clsStoredProcedure sp = new clsStoredProcedure(lconexion);
            Encriptar_DesEncriptar.CCryptorEngine encriptar = new Encriptar_DesEncriptar.CCryptorEngine();
            string strDesencriptado = encriptar.Desencriptar(lclave_log);
            string lconexionstring = "server=" + lservidor + ";database=" + lbasedatos + ";uid=" + lusuario_log + ";pwd=" + strDesencriptado;
            try
            {
                lconexion.ConnectionString = lconexionstring;
                sp.reset();

                sp.parametros.add(pId_Usuario);
                // The table name travels as an ordinary parameter value, second after the user id,
                // rather than being placed into the procedure name.
                sp.parametros.add(pNom_Tabla);
                ds = sp.exec("ListarDatosCombo_pUP ");
                // graba la trace de acceso y la de operaciones
                cTrace.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, sp.sql);
                cTrace.GrabaTrace(pUsuario, sp.sql);


                lconexion.Close();
                // fin del acceso a la base de datos
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
                return json;
            }
            catch (Exception ex)
            {
                mensaje = "ERROR[" + ex.Message + "]";
                // Close is attempted only when the state reads Open, so a failure raised before
                // the connection was opened skips this step and goes straight to the traces.
                if (lconexion.State == ConnectionState.Open)
                    lconexion.Close();

                // graba la trace de acceso y la de operaciones
                cTrace.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, sp.sql, true, mensaje);
                cTrace.GrabaTrace(pUsuario, sp.sql, true, mensaje);
                cTrace.GrabaError(mensaje);
                return mensaje;
            }
        }
    }
}
