/*
 * Wraps a set of stored procedures, one public method each, and runs them on the configured server
 * and database under the caller's own login and password. Every method takes the same path: build
 * a connection string from the config fields and the caller's credentials, reset a
 * clsStoredProcedure bound to a fresh SqlConnection, add the procedure's values in order, execute,
 * write two trace entries, close, and serialize the returned DataSet to JSON. Calls share only the
 * config fields; each call creates its own connection, trace logger and procedure wrapper. On any
 * exception inside the try, the method closes an open connection, writes error traces and an error
 * log entry, and returns an ERROR[...] string instead of throwing.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using webapiControl.Clases;
using Newtonsoft.Json;
using System.ComponentModel.Design;

namespace webapiControl.Database
{
    /// <summary>
    /// Instances hold only configuration read at construction, so one instance can serve many
    /// calls.
    /// </summary>
    internal class EmuladorDB
    {
        /// <summary>
        /// Server and database names are read from AppSettings when the instance is built. A
        /// missing key yields null and the ToString call then throws, so construction fails rather
        /// than a later query.
        /// </summary>
        public String lservidor = System.Configuration.ConfigurationManager.AppSettings["servidor"].ToString();
        public String lbasedatos = System.Configuration.ConfigurationManager.AppSettings["basedatos"].ToString();
        /// <summary>
        /// These two keys must also be present, since their ToString calls also run at
        /// construction.
        /// </summary>
        public String lusuario_log = System.Configuration.ConfigurationManager.AppSettings["usuario_log"].ToString();
        public String lclave_log = System.Configuration.ConfigurationManager.AppSettings["clave_log"].ToString();

        /// <summary>
        /// Runs emu_BuscarMenu_pUP_v2 with pId_Num_Aplicacion as its only value. That argument is
        /// both sent to the procedure and written to the session trace, while the other leading
        /// arguments only feed the traces.
        /// </summary>
        public string emu_BuscarMenu_pUP_v2(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base)
        {

            TraceLog Log = new TraceLog();
            string serror = string.Empty;
            DataSet ds = new DataSet();
            SqlConnection _conexion_log = new SqlConnection();
            clsStoredProcedure sp = new clsStoredProcedure(_conexion_log);
            // The caller's pUsuario and pClave become the SQL login, with null replaced by an
            // empty string so the builder is never handed null. The builder quotes values as
            // needed, so a password containing a semicolon stays one value.
            string conexion = new SqlConnectionStringBuilder { DataSource = lservidor, InitialCatalog = lbasedatos, UserID = pUsuario ?? string.Empty, Password = pClave ?? string.Empty }.ConnectionString;

            try
            {
                // sp was given this same SqlConnection object, so setting its connection string
                // here is what points sp at the server; it must happen before exec.
                _conexion_log.ConnectionString = conexion;
                // reset comes first in every method, ahead of the add calls and exec; keep that
                // order when adding values.
                sp.reset();
                // Values carry no names, so only the order of the add calls tells them apart.
                sp.parametros.add(pId_Num_Aplicacion);
                // The procedure name keeps a trailing space, as in every method. An exception from
                // exec jumps to the catch before any success trace is written.
                ds = sp.exec("emu_BuscarMenu_pUP_v2 ");
                // Both trace calls run before Close. An exception in either is caught below, so
                // the call returns ERROR[...] even though the procedure has already run.
                Log.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, sp.sql);
                Log.GrabaTrace(pUsuario, sp.sql);
                // Close comes before serialization because the DataSet is an in-memory copy that
                // no longer needs the connection. Close on an already closed SqlConnection does
                // not throw.
                _conexion_log.Close();

                // Newtonsoft writes a DataSet as a JSON object keyed by table name, each table an
                // array of row objects, so a successful result starts with an opening brace.
                string json_dataTable1 = JsonConvert.SerializeObject(ds);
                return json_dataTable1;

            }
            catch (Exception ex)
            {
                // Failures are returned, not thrown. Example: a message of Timeout expired gives
                // ERROR[Timeout expired], so callers tell failure from the JSON result by this
                // prefix.
                serror = "ERROR[" + ex.Message + "]";
                // Close is called only if the connection reached Open, since the failure may have
                // come before or during opening.
                if (_conexion_log.State == ConnectionState.Open) _conexion_log.Close();
                // Both traces are written again with true and the error text, and sp.sql holds
                // whatever text sp had when the failure came. GrabaError then records the same
                // text on its own.
                Log.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, sp.sql, true, serror);
                Log.GrabaTrace(pUsuario, sp.sql, true, serror);
                Log.GrabaError(serror);
                return serror;

            }

        }

        /// <summary>
        /// Runs emu_TrabajoAsignado; every argument is used only for the trace entries.
        /// </summary>
        public string emu_TrabajoAsignado(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base)
        {

            TraceLog Log = new TraceLog();
            string serror = string.Empty;
            DataSet ds = new DataSet();
            SqlConnection _conexion_log = new SqlConnection();
            clsStoredProcedure sp = new clsStoredProcedure(_conexion_log);
            string conexion = new SqlConnectionStringBuilder { DataSource = lservidor, InitialCatalog = lbasedatos, UserID = pUsuario ?? string.Empty, Password = pClave ?? string.Empty }.ConnectionString;

            try
            {
                _conexion_log.ConnectionString = conexion;
                sp.reset();
                // No add calls sit between reset and exec, so the procedure is executed without
                // arguments.
                ds = sp.exec("emu_TrabajoAsignado ");
                Log.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, sp.sql);
                Log.GrabaTrace(pUsuario, sp.sql);
                _conexion_log.Close();

                string json_dataTable1 = JsonConvert.SerializeObject(ds);
                return json_dataTable1;

            }
            catch (Exception ex)
            {
                serror = "ERROR[" + ex.Message + "]";
                if (_conexion_log.State == ConnectionState.Open) _conexion_log.Close();
                Log.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, sp.sql, true, serror);
                Log.GrabaTrace(pUsuario, sp.sql, true, serror);
                Log.GrabaError(serror);
                return serror;

            }

        }

        /// <summary>
        /// Runs emu_InicioRecibo_pUP with pCve_Movimiento, pId_Num_Cita and pId_Num_Localidad.
        /// emu_FinalizarRecibo_pUP takes the same three values in the same order.
        /// </summary>
        public string emu_InicioRecibo_pUP(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base, string pCve_Movimiento, int pId_Num_Cita, int pId_Num_Localidad)
        {

            TraceLog Log = new TraceLog();
            string serror = string.Empty;
            DataSet ds = new DataSet();
            SqlConnection _conexion_log = new SqlConnection();
            clsStoredProcedure sp = new clsStoredProcedure(_conexion_log);
            string conexion = new SqlConnectionStringBuilder { DataSource = lservidor, InitialCatalog = lbasedatos, UserID = pUsuario ?? string.Empty, Password = pClave ?? string.Empty }.ConnectionString;

            try
            {
                _conexion_log.ConnectionString = conexion;
                sp.reset();
                // Swapping the two int values would still compile and run, with each value in the
                // other's place.
                sp.parametros.add(pCve_Movimiento);
                sp.parametros.add(pId_Num_Cita);
                sp.parametros.add(pId_Num_Localidad);
                ds = sp.exec("emu_InicioRecibo_pUP ");
                Log.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, sp.sql);
                Log.GrabaTrace(pUsuario, sp.sql);
                _conexion_log.Close();

                string json_dataTable1 = JsonConvert.SerializeObject(ds);
                return json_dataTable1;

            }
            catch (Exception ex)
            {
                serror = "ERROR[" + ex.Message + "]";
                if (_conexion_log.State == ConnectionState.Open) _conexion_log.Close();
                Log.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, sp.sql, true, serror);
                Log.GrabaTrace(pUsuario, sp.sql, true, serror);
                Log.GrabaError(serror);
                return serror;

            }

        }

        /// <summary>
        /// Runs emu_CargarInfoCitaRecibo_pUP with no values; the arguments feed only the trace
        /// entries.
        /// </summary>
        public string emu_CargarInfoCitaRecibo_pUP(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base)
        {

            TraceLog Log = new TraceLog();
            string serror = string.Empty;
            DataSet ds = new DataSet();
            SqlConnection _conexion_log = new SqlConnection();
            clsStoredProcedure sp = new clsStoredProcedure(_conexion_log);
            string conexion = new SqlConnectionStringBuilder { DataSource = lservidor, InitialCatalog = lbasedatos, UserID = pUsuario ?? string.Empty, Password = pClave ?? string.Empty }.ConnectionString;

            try
            {
                _conexion_log.ConnectionString = conexion;
                sp.reset();
                ds = sp.exec("emu_CargarInfoCitaRecibo_pUP ");
                Log.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, sp.sql);
                Log.GrabaTrace(pUsuario, sp.sql);
                _conexion_log.Close();

                string json_dataTable1 = JsonConvert.SerializeObject(ds);
                return json_dataTable1;

            }
            catch (Exception ex)
            {
                serror = "ERROR[" + ex.Message + "]";
                if (_conexion_log.State == ConnectionState.Open) _conexion_log.Close();
                Log.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, sp.sql, true, serror);
                Log.GrabaTrace(pUsuario, sp.sql, true, serror);
                Log.GrabaError(serror);
                return serror;

            }

        }

        /// <summary>
        /// Runs emu_ValidaTarima_pUP with pId_Fol_Tarima as the single value and returns its
        /// DataSet as JSON or an ERROR[...] string.
        /// </summary>
        public string emu_ValidaTarima_pUP(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base, int pId_Fol_Tarima)
        {

            TraceLog Log = new TraceLog();
            string serror = string.Empty;
            DataSet ds = new DataSet();
            SqlConnection _conexion_log = new SqlConnection();
            clsStoredProcedure sp = new clsStoredProcedure(_conexion_log);
            string conexion = new SqlConnectionStringBuilder { DataSource = lservidor, InitialCatalog = lbasedatos, UserID = pUsuario ?? string.Empty, Password = pClave ?? string.Empty }.ConnectionString;

            try
            {
                _conexion_log.ConnectionString = conexion;
                sp.reset();
                sp.parametros.add(pId_Fol_Tarima);
                ds = sp.exec("emu_ValidaTarima_pUP ");
                Log.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, sp.sql);
                Log.GrabaTrace(pUsuario, sp.sql);
                _conexion_log.Close();

                string json_dataTable1 = JsonConvert.SerializeObject(ds);
                return json_dataTable1;

            }
            catch (Exception ex)
            {
                serror = "ERROR[" + ex.Message + "]";
                if (_conexion_log.State == ConnectionState.Open) _conexion_log.Close();
                Log.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, sp.sql, true, serror);
                Log.GrabaTrace(pUsuario, sp.sql, true, serror);
                Log.GrabaError(serror);
                return serror;

            }

        }

        /// <summary>
        /// Runs emu_RecibirTarima_pUP with five values in the order pId_Fol_Tarima, pId_Num_SKU,
        /// pCap_Empaque, pCant_Recibida, pCve_UnidadMedida.
        /// </summary>
        public string emu_RecibirTarima_pUP(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base, int pId_Fol_Tarima, int pId_Num_SKU, decimal pCap_Empaque, decimal pCant_Recibida, string pCve_UnidadMedida)
        {

            TraceLog Log = new TraceLog();
            string serror = string.Empty;
            DataSet ds = new DataSet();
            SqlConnection _conexion_log = new SqlConnection();
            clsStoredProcedure sp = new clsStoredProcedure(_conexion_log);
            string conexion = new SqlConnectionStringBuilder { DataSource = lservidor, InitialCatalog = lbasedatos, UserID = pUsuario ?? string.Empty, Password = pClave ?? string.Empty }.ConnectionString;

            try
            {
                _conexion_log.ConnectionString = conexion;
                sp.reset();
                sp.parametros.add(pId_Fol_Tarima);
                sp.parametros.add(pId_Num_SKU);
                // The decimals are added as given, and a zero or negative quantity is not rejected
                // here but reaches the procedure as is.
                sp.parametros.add(pCap_Empaque);
                sp.parametros.add(pCant_Recibida);
                sp.parametros.add(pCve_UnidadMedida);
                ds = sp.exec("emu_RecibirTarima_pUP ");
                Log.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, sp.sql);
                Log.GrabaTrace(pUsuario, sp.sql);
                _conexion_log.Close();

                string json_dataTable1 = JsonConvert.SerializeObject(ds);
                return json_dataTable1;

            }
            catch (Exception ex)
            {
                serror = "ERROR[" + ex.Message + "]";
                if (_conexion_log.State == ConnectionState.Open) _conexion_log.Close();
                Log.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, sp.sql, true, serror);
                Log.GrabaTrace(pUsuario, sp.sql, true, serror);
                Log.GrabaError(serror);
                return serror;

            }

        }

        /// <summary>
        /// Takes the same five values as emu_RecibirTarima_pUP, in the same order, with pFecCad
        /// added sixth. It is passed as a string and never parsed here, so its format is whatever
        /// the caller sent.
        /// </summary>
        public string emu_RecibirTarima_Calidad_pUP(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base, int pId_Fol_Tarima, int pId_Num_SKU, decimal pCap_Empaque, decimal pCant_Recibida, string pCve_UnidadMedida, string pFecCad)
        {

            TraceLog Log = new TraceLog();
            string serror = string.Empty;
            DataSet ds = new DataSet();
            SqlConnection _conexion_log = new SqlConnection();
            clsStoredProcedure sp = new clsStoredProcedure(_conexion_log);
            string conexion = new SqlConnectionStringBuilder { DataSource = lservidor, InitialCatalog = lbasedatos, UserID = pUsuario ?? string.Empty, Password = pClave ?? string.Empty }.ConnectionString;

            try
            {
                _conexion_log.ConnectionString = conexion;
                sp.reset();
                sp.parametros.add(pId_Fol_Tarima);
                sp.parametros.add(pId_Num_SKU);
                sp.parametros.add(pCap_Empaque);
                sp.parametros.add(pCant_Recibida);
                sp.parametros.add(pCve_UnidadMedida);
                sp.parametros.add(pFecCad);
                ds = sp.exec("emu_RecibirTarima_Calidad_pUP ");
                Log.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, sp.sql);
                Log.GrabaTrace(pUsuario, sp.sql);
                _conexion_log.Close();

                string json_dataTable1 = JsonConvert.SerializeObject(ds);
                return json_dataTable1;

            }
            catch (Exception ex)
            {
                serror = "ERROR[" + ex.Message + "]";
                if (_conexion_log.State == ConnectionState.Open) _conexion_log.Close();
                Log.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, sp.sql, true, serror);
                Log.GrabaTrace(pUsuario, sp.sql, true, serror);
                Log.GrabaError(serror);
                return serror;

            }

        }

        /// <summary>
        /// Runs emu_FinalizarRecibo_pUP with the same three values, in the same order, as
        /// emu_InicioRecibo_pUP.
        /// </summary>
        public string emu_FinalizarRecibo_pUP(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base, string pCve_Movimiento, int pId_Num_Cita, int pId_Num_Localidad)
        {

            TraceLog Log = new TraceLog();
            string serror = string.Empty;
            DataSet ds = new DataSet();
            SqlConnection _conexion_log = new SqlConnection();
            clsStoredProcedure sp = new clsStoredProcedure(_conexion_log);
            string conexion = new SqlConnectionStringBuilder { DataSource = lservidor, InitialCatalog = lbasedatos, UserID = pUsuario ?? string.Empty, Password = pClave ?? string.Empty }.ConnectionString;

            try
            {
                _conexion_log.ConnectionString = conexion;
                sp.reset();
                sp.parametros.add(pCve_Movimiento);
                sp.parametros.add(pId_Num_Cita);
                sp.parametros.add(pId_Num_Localidad);
                ds = sp.exec("emu_FinalizarRecibo_pUP ");
                Log.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, sp.sql);
                Log.GrabaTrace(pUsuario, sp.sql);
                _conexion_log.Close();

                string json_dataTable1 = JsonConvert.SerializeObject(ds);
                return json_dataTable1;

            }
            catch (Exception ex)
            {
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
