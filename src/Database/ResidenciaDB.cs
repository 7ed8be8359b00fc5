/*
 * Wraps two stored procedures for address data. Residencia_pUP acts on one address under an
 * operation code, and ResidenciaMasivo_pUP receives a street, a floor, and initial and final
 * exterior and apartment numbers. Both methods decrypt the password, build a connection string,
 * add arguments to a new clsStoredProcedure, run it, trace the SQL text, close, and serialize the
 * DataSet to JSON. They share only the four configuration fields, which are read once per
 * instance, and each failure becomes an ERROR[...] string instead of an exception.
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
    /// <summary>
    /// Declared without an access modifier, so only code in the same assembly can create it.
    /// </summary>
    class ResidenciaDB
    {
        public string lservidor = ConfigurationManager.AppSettings["servidor"].ToString();
        public string lbasedatos = ConfigurationManager.AppSettings["basedatos"].ToString();
        public string lusuario_log = ConfigurationManager.AppSettings["usuario_log"].ToString();
        public string lclave_log = ConfigurationManager.AppSettings["clave_log"].ToString();

        public string Residencia_pUP(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base, int pId_Usuario, string pCve_Operacion, int pIdResidencia, int pId_Colonia, string pCalle, string pNoInterno, string pNoExterno, string pNoPiso, string pNoDpto, bool pBit_Renta)
        {

            TraceLog objTraza = new TraceLog();
            string res = string.Empty;
            
            DataSet ds = new DataSet();


            SqlConnection cnx_sql = new SqlConnection();
            clsStoredProcedure spCommand = new clsStoredProcedure(cnx_sql);


            CCryptorEngine objEncryptor = new CCryptorEngine();
            string clave_desencriptar = objEncryptor.Desencriptar(lclave_log);

            // With servidor srv1, basedatos db1, usuario_log app and a decrypted password pw, this
            // yields server=srv1;database=db1;uid=app;pwd=pw.
            string con = "server=" + lservidor + ";database=" + lbasedatos + ";uid=" + lusuario_log + ";pwd=" + clave_desencriptar;


            try
            {
                cnx_sql.ConnectionString = con;
                spCommand.reset();


                spCommand.parametros.add(pId_Usuario);
                spCommand.parametros.add(pCve_Operacion);
                spCommand.parametros.add(pIdResidencia);
                spCommand.parametros.add(pId_Colonia);
                // The address parts pCalle through pNoDpto are all strings. They are passed
                // without trimming or empty checks, so an empty string reaches the procedure as
                // is.
                spCommand.parametros.add(pCalle);
                spCommand.parametros.add(pNoInterno);
                spCommand.parametros.add(pNoExterno);
                spCommand.parametros.add(pNoPiso);
                spCommand.parametros.add(pNoDpto);
                spCommand.parametros.add(pBit_Renta);
                
                ds = spCommand.exec("Residencia_pUP ");

                // Tracing runs inside the try. If a trace call throws after a successful exec, the
                // catch below turns the result into an ERROR[...] string even though the procedure
                // has already run.
                objTraza.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, spCommand.sql);
                // Grabar Trace
                objTraza.GrabaTrace(pUsuario, spCommand.sql);

                cnx_sql.Close();



                var resultado = JsonConvert.SerializeObject(ds);
                return resultado;
            }
            catch (Exception e)
            {

                res = "ERROR[" + e.Message + "]";

                // Only an open connection is closed here, since the failure may have come before
                // the connection opened.
                if (cnx_sql.State == ConnectionState.Open)
                    cnx_sql.Close();


                objTraza.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, spCommand.sql, true, res);
                // Grabar Trace de Error
                objTraza.GrabaTrace(pUsuario, spCommand.sql, true, res);
                objTraza.GrabaError(res);
                return res;


            }
        }
        /// <summary>
        /// Unlike Residencia_pUP, this takes no operation code, so the procedure gets pId_Usuario
        /// first and pId_Colonia second.
        /// </summary>
        public string ResidenciaMasivo_pUP(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base, int pId_Usuario, int pId_Colonia, string pCalle, string pNoPiso, string pNoExternoInicial, string pNoExternoFinal, string pNoDptoInicial, string pNoDptoFinal)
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
                spCommand.parametros.add(pId_Colonia);
                spCommand.parametros.add(pCalle);
                spCommand.parametros.add(pNoPiso);
                // The range bounds are strings, not numbers, and are passed in pairs, initial
                // before final: exterior numbers first, then apartment numbers. Nothing here
                // checks that the initial value is below the final one.
                spCommand.parametros.add(pNoExternoInicial);
                spCommand.parametros.add(pNoExternoFinal);
                spCommand.parametros.add(pNoDptoInicial);
                spCommand.parametros.add(pNoDptoFinal);
                
                ds = spCommand.exec("ResidenciaMasivo_pUP ");

                objTraza.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, spCommand.sql);
                // Grabar Trace
                objTraza.GrabaTrace(pUsuario, spCommand.sql);

                cnx_sql.Close();



                var resultado = JsonConvert.SerializeObject(ds);
                return resultado;
            }
            catch (Exception e)
            {

                res = "ERROR[" + e.Message + "]";

                if (cnx_sql.State == ConnectionState.Open)
                    cnx_sql.Close();


                // On failure, both trace calls are given true and the ERROR[...] text, and then
                // GrabaError records the same text. These calls sit in the catch, outside the try,
                // so an exception from any of them escapes the method.
                objTraza.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, spCommand.sql, true, res);
                // Grabar Trace de Error
                objTraza.GrabaTrace(pUsuario, spCommand.sql, true, res);
                objTraza.GrabaError(res);
                return res;


            }
        }
    }
}
