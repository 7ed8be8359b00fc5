/*
 * Calls the Residente_pUP stored procedure with seventeen values covering a user, a residence and
 * a resident, and returns the JSON of the DataSet it yields. The values include a login, a
 * password, names, contact data, an image field and two int flags. The flow matches the other data
 * classes: settings fields, a decrypted password, one clsStoredProcedure per call, TraceLog
 * entries on success and on failure, and an ERROR[...] string in place of a thrown exception.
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
    class ResidenteDB
    {
        public string lservidor = ConfigurationManager.AppSettings["servidor"].ToString();
        public string lbasedatos = ConfigurationManager.AppSettings["basedatos"].ToString();
        public string lusuario_log = ConfigurationManager.AppSettings["usuario_log"].ToString();
        public string lclave_log = ConfigurationManager.AppSettings["clave_log"].ToString();

        /// <summary>
        /// pClave goes only to Graba_Sesion_Trace, while pClave_Usuario is the one added to the
        /// procedure parameters.
        /// </summary>
        public string Residente_pUP(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base, int pId_Usuario, string pCve_Operacion, string pDesc_Residencia, string pCodigo_Residencia, int pId_Residencia, int pId_Residente, string pLogin_usuario, string pClave_Usuario, string pNombre, string pAp_Paterno, string pApMaterno, string pemail, string pTelefono_Fijo, string pTelefono_Celular, string Archivos_IMG, int Bit_Renta, int Bit_Datos)
        {

            TraceLog objTraza = new TraceLog();
            string res = string.Empty;
            
            DataSet ds = new DataSet();


            SqlConnection cnx_sql = new SqlConnection();
            clsStoredProcedure spCommand = new clsStoredProcedure(cnx_sql);


            CCryptorEngine objEncryptor = new CCryptorEngine();
            string clave_desencriptar = objEncryptor.Desencriptar(lclave_log);

            string con = "server=" + lservidor + ";database=" + lbasedatos + ";uid=" + lusuario_log + ";pwd=" + clave_desencriptar;


            try
            {
                cnx_sql.ConnectionString = con;
                spCommand.reset();


                spCommand.parametros.add(pId_Usuario);
                spCommand.parametros.add(pCve_Operacion);
                spCommand.parametros.add(pDesc_Residencia);
                spCommand.parametros.add(pCodigo_Residencia);
                spCommand.parametros.add(pId_Residencia);
                spCommand.parametros.add(pId_Residente);
                spCommand.parametros.add(pLogin_usuario);
                spCommand.parametros.add(pClave_Usuario);
                spCommand.parametros.add(pNombre);
                spCommand.parametros.add(pAp_Paterno);
                spCommand.parametros.add(pApMaterno);
                spCommand.parametros.add(pemail);
                spCommand.parametros.add(pTelefono_Fijo);
                spCommand.parametros.add(pTelefono_Celular);
                spCommand.parametros.add(Archivos_IMG);
                // Bit_Renta and Bit_Datos are int here, while ResidenciaDB passes pBit_Renta as
                // bool, so the two classes use different types for a flag of that name.
                spCommand.parametros.add(Bit_Renta);
                spCommand.parametros.add(Bit_Datos);
                
                ds = spCommand.exec("Residente_pUP ");

                // Both trace calls receive spCommand.sql as exec left it.
                objTraza.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, spCommand.sql);
                // Grabar Trace
                objTraza.GrabaTrace(pUsuario, spCommand.sql);

                cnx_sql.Close();



                // Json.NET writes a DataSet as an object keyed by table name, each key holding an
                // array of row objects. An empty result therefore still produces a JSON object,
                // not an empty string.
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
