/*
 * Runs the Usuario_Sistema_pUP stored procedure with a user's account fields and returns its
 * result set as JSON text. Connection settings are read from appSettings when the object is built.
 * Each call decrypts the password, builds a SQL Server connection string, loads parameters in a
 * fixed order and executes. It then traces the generated SQL twice and serializes the DataSet.
 * Failures inside the try come back as an ERROR[...] string rather than an exception.
 */
using System;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using Newtonsoft.Json;
using webapiControl.Clases;

namespace webapiControl.Database
{
    internal class Usuario_SistemaDB
    {
        /// <summary>
        /// These field initializers run at construction. A missing key makes the indexer return
        /// null and ToString throw, so construction itself fails.
        /// </summary>
        public string lservidor = System.Configuration.ConfigurationManager.AppSettings["servidor"].ToString();
        public string lbasedatos = System.Configuration.ConfigurationManager.AppSettings["basedatos"].ToString();
        public string lusuario_log = System.Configuration.ConfigurationManager.AppSettings["usuario_log"].ToString();
        public string lclave_log = System.Configuration.ConfigurationManager.AppSettings["clave_log"].ToString();

        public Usuario_SistemaDB()
        {
        }

        public string Usuario_Sistema_pUP(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base, int pId_Usuario, string pCve_Operacion, int puId_Usuario, int pId_Cnsc_Puesto, string pLogin_Usuario, string pClave_Usuario, bool pBit_Admin_Gral, bool pBit_Admin_Col, bool pBit_Residente, bool pBit_Caseta, int pId_Colonia, string pNombre, string pAp_Paterno, string pAp_Materno, string peMail, string pTelefono_Fijo, string pTelefono_Celular, string Archivos) 
        {
            TraceLog log = new TraceLog();
            string resultado = string.Empty;
            DataSet ds = new DataSet();
            //Recupera password encriptado del web.config
            SqlConnection cnx = new SqlConnection();
            clsStoredProcedure sp = new clsStoredProcedure(cnx);
            Encriptar_DesEncriptar.CCryptorEngine cry = new Encriptar_DesEncriptar.CCryptorEngine();
            // Decryption and the connection-string build sit outside the try, so an exception here
            // propagates to the caller instead of becoming an ERROR[...] string.
            string desencriptar = cry.Desencriptar(lclave_log);
            string lcnx = "server=" + lservidor + ";database=" + lbasedatos + ";uid=" + lusuario_log + ";pwd=" + desencriptar;
            try
            {
                cnx.ConnectionString = lcnx;
                //Usuario_Sistema_pUP 
                sp.reset();
                // The session arguments pAmbiente through Forma_Base, including pUsuario and
                // pClave, are not procedure parameters; they only feed the trace calls. The
                // eighteen procedure values are added in exactly this sequence.
                sp.parametros.add(pId_Usuario);
                sp.parametros.add(pCve_Operacion);
                sp.parametros.add(puId_Usuario);
                sp.parametros.add(pId_Cnsc_Puesto);
                sp.parametros.add(pLogin_Usuario);
                sp.parametros.add(pClave_Usuario);
                sp.parametros.add(pBit_Admin_Gral);
                sp.parametros.add(pBit_Admin_Col);
                sp.parametros.add(pBit_Residente);
                sp.parametros.add(pBit_Caseta);
                sp.parametros.add(pId_Colonia);
                sp.parametros.add(pNombre);
                sp.parametros.add(pAp_Paterno);
                sp.parametros.add(pAp_Materno);
                sp.parametros.add(peMail);
                sp.parametros.add(pTelefono_Fijo);
                sp.parametros.add(pTelefono_Celular);
                sp.parametros.add(Archivos);
                ds = sp.exec("Usuario_Sistema_pUP ");
                log.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, sp.sql);
                log.GrabaTrace(pUsuario, sp.sql);
                cnx.Close();
                // Newtonsoft writes a DataSet as an object keyed by table name, each key holding
                // an array of row objects. For example, a single table named Table with one row
                // becomes {"Table":[{...}]}.
                string json = JsonConvert.SerializeObject(ds);
                return json;
            }
            catch (Exception ex)
            {
                // If the exception Message is "Timeout expired", the caller receives ERROR[Timeout
                // expired] as an ordinary return value, so callers must inspect the text to detect
                // failure.
                resultado = "ERROR[" + ex.Message + "]";
                if (cnx.State == ConnectionState.Open) { cnx.Close(); }
                log.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, sp.sql, true, resultado);
                log.GrabaTrace(pUsuario, sp.sql, true, resultado);
                log.GrabaError(resultado);
                return resultado;
            }
        }
    }
}
