/*
 * Runs the process procedure with a user id and an operation key and returns whatever DataSet it
 * produces, as JSON. It follows the same connect, bind, execute, trace, close and serialize
 * sequence as the other data classes, so any change to connection or trace handling has to be
 * repeated in each of them.
 */
using System;
using System.Web;
using webapiControl.Clases;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using Newtonsoft.Json;


namespace webapiControl.Database
{
    public class EjecutaDB
    {
        // variables de acceso a la base de datos SQL
        public string lservidor = ConfigurationManager.AppSettings["servidor"].ToString();
        public string lbasedatos = ConfigurationManager.AppSettings["basedatos"].ToString();
        public string lusuario_log = ConfigurationManager.AppSettings["usuario_log"].ToString();
        public string lclave_log = ConfigurationManager.AppSettings["clave_log"].ToString();
        //Procesos
        public string EjecutarProcesos_pUP(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo,

            int Id_Num_cnxSesion, string Forma_Base, int pId_Usuario, string pCve_Operacion)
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

                // Only these two values are bound; no other request data reaches the procedure.
                sp.parametros.add(pId_Usuario);
                sp.parametros.add(pCve_Operacion);

                ds = sp.exec("EjecutarProcesos_pUP ");
                // graba la trace de acceso y la de operaciones
                cTrace.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, sp.sql);
                cTrace.GrabaTrace(pUsuario, sp.sql);


                lconexion.Close();
                // fin del acceso a la base de datos
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
                // An empty result still serializes, so a process that returns no tables yields
                // "{}" rather than an error.
                return json;
            }
            catch (Exception ex)
            {
                // The error text and the success JSON share one string return type, and the
                // "ERROR[" prefix is the only marker of failure.
                mensaje = "ERROR[" + ex.Message + "]";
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
