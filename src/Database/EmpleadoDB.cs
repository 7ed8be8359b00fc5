/*
 * Sends one employee record operation to the database. The values include ids for the user,
 * employee, colony and residence, the employee's names and contact details, an ID description,
 * seven weekday flags and an attachment string. They are bound by position, the procedure is
 * executed, session and operation traces are written with the recorded SQL, and the DataSet is
 * returned as JSON. On an exception in the try block, the connection is closed if open, failure
 * traces and an error entry are written, and "ERROR[message]" is returned.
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
    public class EmpleadoDB
    {
        // variables de acceso a la base de datos SQL
        public string lservidor = ConfigurationManager.AppSettings["servidor"].ToString();
        public string lbasedatos = ConfigurationManager.AppSettings["basedatos"].ToString();
        public string lusuario_log = ConfigurationManager.AppSettings["usuario_log"].ToString();
        public string lclave_log = ConfigurationManager.AppSettings["clave_log"].ToString();
        //Variables Empleado
        public string Empleado_pUP(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo,

            int Id_Num_cnxSesion, string Forma_Base, int pId_Usuario, string pCve_Operacion, int pId_Empleado, int pId_Colonia, int pId_Residencia,
            string pNombre, string pAp_Paterno, string pApMaterno, string pemail, string pTelefono_Fijo, string pTelefono_Celular, string pDesc_INE, int pBit_Lunes,
            int pBit_Martes, int pBit_Miercoles, int pBit_Jueves, int pBit_Viernes, int pBit_Sabado, int pBit_Domingo, string Archivos)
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
                // Twenty values are bound in a fixed sequence. Inserting a new one anywhere other
                // than the position the procedure expects shifts every later value into the wrong
                // slot.
                sp.parametros.add(pId_Empleado);
                sp.parametros.add(pId_Colonia);
                sp.parametros.add(pId_Residencia);
                sp.parametros.add(pNombre);
                sp.parametros.add(pAp_Paterno);
                sp.parametros.add(pApMaterno);
                sp.parametros.add(pemail);
                sp.parametros.add(pTelefono_Fijo);
                sp.parametros.add(pTelefono_Celular);
                sp.parametros.add(pDesc_INE);
                // The weekday flags are int, not bool, and are passed unchanged from Monday to
                // Sunday. Nothing here limits them to 0 or 1, so a value such as 2 reaches the
                // procedure as it is.
                sp.parametros.add(pBit_Lunes);
                sp.parametros.add(pBit_Martes);
                sp.parametros.add(pBit_Miercoles);
                sp.parametros.add(pBit_Jueves);
                sp.parametros.add(pBit_Viernes);
                sp.parametros.add(pBit_Sabado);
                sp.parametros.add(pBit_Domingo);
                // Archivos is a single string and goes last, after the Sunday flag; its content is
                // not inspected here.
                sp.parametros.add(Archivos);

                ds = sp.exec("Empleado_pUP ");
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
                // Any exception in the try block, whether from binding, execution, tracing,
                // closing or serialization, is reported the same way.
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
