/*
 * Runs two query procedures and returns JSON or an ERROR[...] string from each. One is a general
 * consultation filtered by colony, resident, a date range and several type codes, and the other
 * returns a set of portal counters. Both methods follow the same sequence: decrypt the configured
 * password, build the connection string, reset the stored-procedure helper, add values by
 * position, execute, write the session trace and the operation trace, close, and serialize the
 * DataSet with Newtonsoft.Json. Nothing is shared between calls except the configuration fields
 * read when the instance is created, so one ConsultaDB can serve repeated calls.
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
    public class ConsultaDB
    {
        // variables de acceso a la base de datos SQL
        public string lservidor = ConfigurationManager.AppSettings["servidor"].ToString();
        public string lbasedatos = ConfigurationManager.AppSettings["basedatos"].ToString();
        public string lusuario_log = ConfigurationManager.AppSettings["usuario_log"].ToString();
        public string lclave_log = ConfigurationManager.AppSettings["clave_log"].ToString();

        //Consulta
        //Variables Consulta
        public string Consulta_pUP(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo,

            int Id_Num_cnxSesion, string Forma_Base, int pId_Usuario, string pCve_Operacion, int pId_Colonia, int pId_Residente,
            DateTime pFecha_Inicial, DateTime pFecha_Final, int pId_TipoCita, int pId_TipoCargo, int pId_TipoAbono, bool pBit_CajaChica)
        {
            TraceLog cTrace = new TraceLog();
            string mensaje = string.Empty;
            DataSet ds = new DataSet();
            System.Data.SqlClient.SqlConnection lconexion = new SqlConnection();
            // The helper receives the connection object before its connection string is set. The
            // string is filled in inside the try block, and because the helper holds a reference
            // to the same object, it sees that string.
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
                sp.parametros.add(pId_Colonia);
                sp.parametros.add(pId_Residente);
                // Both dates are passed as DateTime values. Nothing here checks that the initial
                // date comes before the final one, so an inverted range reaches the procedure
                // unchanged.
                sp.parametros.add(pFecha_Inicial);
                sp.parametros.add(pFecha_Final);
                sp.parametros.add(pId_TipoCita);
                sp.parametros.add(pId_TipoCargo);
                sp.parametros.add(pId_TipoAbono);
                // pBit_CajaChica is the only bool among these values; every id and type code above
                // it is an int.
                sp.parametros.add(pBit_CajaChica);

                ds = sp.exec("Consulta_pUP ");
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
                if (lconexion.State == ConnectionState.Open)
                    lconexion.Close();

                // graba la trace de acceso y la de operaciones
                cTrace.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, sp.sql, true, mensaje);
                cTrace.GrabaTrace(pUsuario, sp.sql, true, mensaje);
                cTrace.GrabaError(mensaje);
                return mensaje;
            }
        }
        //Contadores de Portal web
        public string ContadoresPortal_pUP(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo,

            int Id_Num_cnxSesion, string Forma_Base, int pId_Usuario, string pCve_Operacion)
        {
            // ContadoresPortal_pUP passes only two request values to the procedure, the user id
            // and then the operation key. The remaining arguments are used only for the two trace
            // records.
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

                ds = sp.exec("ContadoresPortal_pUP ");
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
                // The catch writes the session trace and the operation trace again, this time with
                // the failure flag and message, and GrabaError adds a third entry. A failed call
                // therefore leaves three records, while a successful one leaves two.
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
