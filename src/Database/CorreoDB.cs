/*
 * Handles mail-related data through two procedures. One takes no request values and returns a
 * DataSet as JSON; the other manages mail entries using a user, an operation key, a mail type, an
 * address, a GUID and a field list. Each method builds its own connection from the configured
 * server, database, user and decrypted password, writes session and operation traces after
 * executing, and closes the connection before serializing. Any exception inside the try block
 * turns into an "ERROR[message]" return after the connection is closed and failure traces are
 * written.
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
    public class CorreoDB
    {
        // variables de acceso a la base de datos SQL
        public string lservidor = ConfigurationManager.AppSettings["servidor"].ToString();
        public string lbasedatos = ConfigurationManager.AppSettings["basedatos"].ToString();
        public string lusuario_log = ConfigurationManager.AppSettings["usuario_log"].ToString();
        public string lclave_log = ConfigurationManager.AppSettings["clave_log"].ToString();
        /// <summary>
        /// Takes only session and trace arguments; none of them reach the procedure, and they are
        /// used solely for the two trace records.
        /// </summary>
        public string ConsultaDataTable_pUP(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo,

            int Id_Num_cnxSesion, string Forma_Base)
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
                // No values are added after reset, so the procedure call carries none of this
                // method's arguments.
                sp.reset();
                ds = sp.exec("ConsultaDataTable_pUP ");
                // graba la trace de acceso y la de operaciones
                cTrace.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, sp.sql);
                cTrace.GrabaTrace(pUsuario, sp.sql);


                // Closing happens before serialization because the filled DataSet is an in-memory
                // ADO.NET object that no longer needs the connection.
                lconexion.Close();
                // fin del acceso a la base de datos
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(ds);
                return json;
            }
            catch (Exception ex)
            {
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
       
        public string AdministracionCorreos_pUP(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo,

            int Id_Num_cnxSesion, string Forma_Base, int pId_Usuario, string pCve_Operacion, int pId_Cnsc_TipoCorreo, string peMail, string pGUID, string pListaCampos)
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
                sp.parametros.add(pCve_Operacion);
                // The six values go in this order: user id, operation key, mail-type number,
                // address, GUID, field list. Swapping any two lines changes which value lands in
                // which procedure position.
                sp.parametros.add(pId_Cnsc_TipoCorreo);
                sp.parametros.add(peMail);
                // pGUID and pListaCampos are plain strings passed without format checks, so their
                // shape is whatever the caller sends.
                sp.parametros.add(pGUID);
                sp.parametros.add(pListaCampos);

                ds = sp.exec("AdministracionCorreos_pUP ");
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
                // The driver's message is embedded as-is; for example, "Invalid object name"
                // becomes the returned text "ERROR[Invalid object name]".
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
