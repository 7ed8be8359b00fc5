/*
 * Runs one stored-procedure call for colony records and returns either its result as JSON or an
 * error string. Each call builds its own connection from the four configuration fields, using a
 * decrypted password, and binds the request values in a fixed order. It then executes, writes a
 * session trace and an operation trace with the SQL text the helper recorded, closes the
 * connection and serializes the returned DataSet. On any exception inside the try block it closes
 * the connection if it is open, writes both traces flagged as failed plus an error entry, and
 * returns "ERROR[" + message + "]".
 */
using System;
using System.Web;
using webapiControl.Clases;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace webapiControl.Database
{
    internal class ColoniaDB
    {

        // variables de acceso a la base de datos SQL
        public string lservidor = ConfigurationManager.AppSettings["servidor"].ToString();
        public string lbasedatos = ConfigurationManager.AppSettings["basedatos"].ToString();
        public string lusuario_log = ConfigurationManager.AppSettings["usuario_log"].ToString();
        public string lclave_log = ConfigurationManager.AppSettings["clave_log"].ToString();
        //Variables colonia
        public string Colonia_pUP(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo,

            int Id_Num_cnxSesion, string Forma_Base, int pId_Usuario, string pCve_Operacion, int pId_Colonia, int pId_TipoColonia, string PNom_Colonia, string pDesc_Colonia,
            string pCiudad_Colonia, string pEstado_Colonia, double pImp_Inicial, int pCP_Colonia, string Archivos)
        {
            TraceLog cTrace = new TraceLog();
            string mensaje = string.Empty;
            DataSet ds = new DataSet();
            System.Data.SqlClient.SqlConnection lconexion = new SqlConnection();
            clsStoredProcedure sp = new clsStoredProcedure(lconexion);
            Encriptar_DesEncriptar.CCryptorEngine encriptar = new Encriptar_DesEncriptar.CCryptorEngine();
            // Decryption and building the connection string sit outside the try block, so a
            // failure here reaches the caller as an exception rather than as an ERROR[...] string.
            string strDesencriptado = encriptar.Desencriptar(lclave_log);
            string lconexionstring = "server=" + lservidor + ";database=" + lbasedatos + ";uid=" + lusuario_log + ";pwd=" + strDesencriptado;
            try
            {
                lconexion.ConnectionString = lconexionstring;
                sp.reset();

                // The values are added with no names, so the order of these eleven calls is the
                // only link between each argument and its position in the procedure call.
                sp.parametros.add(pId_Usuario);
                sp.parametros.add(pCve_Operacion);
                sp.parametros.add(pId_Colonia);
                sp.parametros.add(pId_TipoColonia);
                sp.parametros.add(PNom_Colonia);
                sp.parametros.add(pDesc_Colonia);
                sp.parametros.add(pCiudad_Colonia);
                sp.parametros.add(pEstado_Colonia);
                sp.parametros.add(pImp_Inicial);
                sp.parametros.add(pCP_Colonia);
                sp.parametros.add(Archivos);

                ds = sp.exec("Colonia_pUP ");
                // graba la trace de acceso y la de operaciones
                cTrace.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, sp.sql);
                cTrace.GrabaTrace(pUsuario, sp.sql);


                // The same SqlConnection object was given to clsStoredProcedure, so closing it
                // here also ends what the helper used. It runs after the traces, so if a trace
                // call throws, this line is skipped and the catch closes the connection instead.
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
    }
}
