/*
 * Wraps the login-related stored procedures: user lookup by id or by session, access validation
 * for regular and master users, session close and password change. Every method builds its own
 * SqlConnection from four app settings, passing the stored password through Desencriptar. It then
 * fills clsStoredProcedure with unnamed values in a fixed order, executes, writes the session and
 * general traces from apl.sql, and closes the connection. The lookups return the DataSet as JSON,
 * the validations return colon-joined field strings, and the session and password calls return an
 * empty string on success. Failures inside a try block come back as ERROR[message] rather than as
 * exceptions.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using Newtonsoft.Json;
using webapiControl.Clases;


namespace webapiControl.Database
{
    /// <summary>
    /// Declared without an access modifier, so the class is internal and reachable only within its
    /// assembly.
    /// </summary>
    class AccesoDB
    {
        /// <summary>
        /// Read at construction; ToString() on a missing key throws, so an absent setting fails
        /// when the object is created.
        /// </summary>
        public string lservidor = ConfigurationManager.AppSettings["servidor"].ToString();
        public string lbasedatos = ConfigurationManager.AppSettings["basedatos"].ToString();
        public string lusuario_log = ConfigurationManager.AppSettings["usuario_log"].ToString();
        public string lclave_log= ConfigurationManager.AppSettings["clave_log"].ToString();

        /// <summary>
        /// Sends only pId_Usuario to DatosUsuario_pUP. The other arguments are used only for the
        /// session and general traces.
        /// </summary>
        public string DatosUsuario_pUP(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base, int pId_Usuario)
        {

            TraceLog LogTrace = new TraceLog();
            string jsonReturn = string.Empty;
            DataSet odataresult = new DataSet();
            SqlConnection miConexion = new SqlConnection();
            clsStoredProcedure apl = new clsStoredProcedure(miConexion);

            Encriptar_DesEncriptar.CCryptorEngine objEncryptor = new Encriptar_DesEncriptar.CCryptorEngine();
            string lpClave = objEncryptor.Desencriptar(lclave_log);
            // Connects with the configured login, not with the caller's pUsuario and pClave.
            string cadenaConexion = "server=" + lservidor + ";" + "database=" + lbasedatos + ";" + "uid=" + lusuario_log + ";" + "pwd=" + lpClave;

            try
            {
                miConexion.ConnectionString = cadenaConexion;
                apl.reset();
                apl.parametros.add(pId_Usuario);

                odataresult = apl.exec("DatosUsuario_pUP ");

                LogTrace.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, apl.sql);
                LogTrace.GrabaTrace(pUsuario, apl.sql);
                miConexion.Close();
                // The whole DataSet is serialized, so the caller receives every table the
                // procedure returns.
                string returnValue = JsonConvert.SerializeObject(odataresult);
                return returnValue;

            }

            catch (Exception ex)
            {
                jsonReturn = "ERROR[" + ex.Message + "]";
                if (miConexion.State == ConnectionState.Open) miConexion.Close();
                LogTrace.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, apl.sql, true, jsonReturn);
                LogTrace.GrabaTrace(pUsuario, apl.sql, true, jsonReturn);
                LogTrace.GrabaError(jsonReturn);
                return jsonReturn;

            }

        }

        /// <summary>
        /// Same flow as DatosUsuario_pUP, but the only value sent is Id_Num_cnxSesion, so the
        /// lookup is keyed by session instead of by user.
        /// </summary>
        public string DatosUsuario_x_Sesion_pUP(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base)
        {

            TraceLog LogTrace = new TraceLog();
            string jsonReturn = string.Empty;
            DataSet odataresult = new DataSet();
            SqlConnection miConexion = new SqlConnection();
            clsStoredProcedure apl = new clsStoredProcedure(miConexion);

            Encriptar_DesEncriptar.CCryptorEngine objEncryptor = new Encriptar_DesEncriptar.CCryptorEngine();
            string lpClave = objEncryptor.Desencriptar(lclave_log);
            string cadenaConexion = "server=" + lservidor + ";" + "database=" + lbasedatos + ";" + "uid=" + lusuario_log + ";" + "pwd=" + lpClave;

            try
            {
                miConexion.ConnectionString = cadenaConexion;
                apl.reset();
                apl.parametros.add(Id_Num_cnxSesion);

                odataresult = apl.exec("DatosUsuario_x_Sesion_pUP ");

                LogTrace.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, apl.sql);
                LogTrace.GrabaTrace(pUsuario, apl.sql);
                miConexion.Close();
                string returnValue = JsonConvert.SerializeObject(odataresult);
                return returnValue;

            }

            catch (Exception ex)
            {
                jsonReturn = "ERROR[" + ex.Message + "]";
                if (miConexion.State == ConnectionState.Open) miConexion.Close();
                LogTrace.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, apl.sql, true, jsonReturn);
                LogTrace.GrabaTrace(pUsuario, apl.sql, true, jsonReturn);
                LogTrace.GrabaError(jsonReturn);
                return jsonReturn;

            }

        }

        /// <summary>
        /// Checks pUsuario and pClave for application pId_Num_Aplicacion through
        /// ConsultaUsuario_pUP and returns either an error text or a colon-joined field string.
        /// Callers have to tell the two apart by content, since both are plain strings.
        /// </summary>
        public string ValidaAcceso(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base)
        {

            TraceLog LogTrace = new TraceLog();
            string jsonReturn = string.Empty;
            DataSet odataresult = new DataSet();
            // Stays 0 until a session id has been read from the result; the catch block uses it to
            // decide whether to write a session trace.
            int sqlCnxSesion = 0;
            int sqlTipoOperacion = 0;


            SqlConnection miConexion = new SqlConnection();
            clsStoredProcedure apl = new clsStoredProcedure(miConexion);

            Encriptar_DesEncriptar.CCryptorEngine objEncryptor = new Encriptar_DesEncriptar.CCryptorEngine();
            string lpClave = objEncryptor.Desencriptar(lclave_log);
            string cadenaConexion = "server=" + lservidor + ";" + "database=" + lbasedatos + ";" + "uid=" + lusuario_log + ";" + "pwd=" + lpClave;

            try
            {
                miConexion.ConnectionString = cadenaConexion;
                // Opening and immediately closing the connection makes an unreachable server or
                // bad login fail here, before the procedure call.
                miConexion.Open();
                miConexion.Close();
                apl.reset();
                apl.parametros.add(pUsuario);
                apl.parametros.add(pClave);
                apl.parametros.add(pId_Num_Aplicacion);

                // The user name, password and application id are sent in this order.
                odataresult = apl.exec("ConsultaUsuario_pUP");

                // An empty first table gives the same message as a row that exists only as a
                // non-master user. A result with no tables at all throws on Tables[0], which the
                // catch turns into ERROR[...].
                if (odataresult.Tables[0].Rows.Count == 0)
                { jsonReturn = "ERROR : Usuario no existe"; }

                else if (odataresult.Tables[0].Rows[0]["Existe"].ToString() == "0")  //en lugar de 1 dejar el 0
                {
                    // In the Existe "0" branch, only a row whose Bit_Usuario_Maestro is not "0" is
                    // accepted; it then gets the same string as the Existe "1" branch. An Existe
                    // value other than "0" or "1" leaves jsonReturn empty and writes no session
                    // trace.
                    if (odataresult.Tables[0].Rows[0]["Bit_Usuario_Maestro"].ToString() == "0")
                        jsonReturn = "ERROR : Usuario no existe";
                    else
                    {
                        // Thirteen fields, with the literal 1 always in second place. A row with
                        // Id_Num_cnxSesion 57, Id_Usuario 3, Bit_Admin_Gral 0, Bit_Admin_Col 1,
                        // Id_Colonia 8, Bit_Residente 0, Bit_Caseta 0, Bit_Usuario_Maestro 0,
                        // Bit_Autorizado 1, Bit_Rechazado 0, Mensaje OK and Bit_Activo 1 gives
                        // "57:1:3:0:1:8:0:0:0:1:0:OK:1".
                        jsonReturn = odataresult.Tables[0].Rows[0]["Id_Num_cnxSesion"].ToString() + ":1:" +
                                     odataresult.Tables[0].Rows[0]["Id_Usuario"].ToString() + ":" +
                                     odataresult.Tables[0].Rows[0]["Bit_Admin_Gral"].ToString() + ":" +
                                     odataresult.Tables[0].Rows[0]["Bit_Admin_Col"].ToString() + ":" +
                                     odataresult.Tables[0].Rows[0]["Id_Colonia"].ToString() + ":" +
                                     odataresult.Tables[0].Rows[0]["Bit_Residente"].ToString() + ":" +
                                     odataresult.Tables[0].Rows[0]["Bit_Caseta"].ToString() + ":" +
                                     odataresult.Tables[0].Rows[0]["Bit_Usuario_Maestro"].ToString() + ":" +
                                     odataresult.Tables[0].Rows[0]["Bit_Autorizado"].ToString() + ":" +
                                     odataresult.Tables[0].Rows[0]["Bit_Rechazado"].ToString() + ":" +
                                     odataresult.Tables[0].Rows[0]["Mensaje"].ToString() + ":" +
                                     odataresult.Tables[0].Rows[0]["Bit_Activo"].ToString();

                        // Convert.ToInt32 throws on a null column value, which sends control to
                        // the catch block.
                        sqlCnxSesion = Convert.ToInt32(odataresult.Tables[0].Rows[0]["Id_Num_cnxSesion"]);
                        sqlTipoOperacion = 1;
                        // The session trace takes sqlTipoOperacion (1) in place of pAmbiente and
                        // the session id from the result in place of the incoming one. It is
                        // skipped when that id is 0.
                        if (sqlCnxSesion != 0) LogTrace.Graba_Sesion_Trace(sqlTipoOperacion, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, sqlCnxSesion, Forma_Base, apl.sql);
                    }
                }

                else if (odataresult.Tables[0].Rows[0]["Existe"].ToString() == "1")
                {
                    // Builds the same field layout as the Existe "0" master case, so parsers of
                    // this string see one format.
                    jsonReturn = odataresult.Tables[0].Rows[0]["Id_Num_cnxSesion"].ToString() + ":1:" +
                                 odataresult.Tables[0].Rows[0]["Id_Usuario"].ToString() + ":" +
                                 odataresult.Tables[0].Rows[0]["Bit_Admin_Gral"].ToString() + ":" +
                                 odataresult.Tables[0].Rows[0]["Bit_Admin_Col"].ToString() + ":" +
                                 odataresult.Tables[0].Rows[0]["Id_Colonia"].ToString() + ":" +
                                 odataresult.Tables[0].Rows[0]["Bit_Residente"].ToString() + ":" +
                                 odataresult.Tables[0].Rows[0]["Bit_Caseta"].ToString() + ":" +
                                 odataresult.Tables[0].Rows[0]["Bit_Usuario_Maestro"].ToString() + ":" +
                                 odataresult.Tables[0].Rows[0]["Bit_Autorizado"].ToString() + ":" +
                                 odataresult.Tables[0].Rows[0]["Bit_Rechazado"].ToString() + ":" +
                                 odataresult.Tables[0].Rows[0]["Mensaje"].ToString() + ":" +
                                 odataresult.Tables[0].Rows[0]["Bit_Activo"].ToString();

                    sqlCnxSesion = Convert.ToInt32(odataresult.Tables[0].Rows[0]["Id_Num_cnxSesion"]);
                    sqlTipoOperacion = 1;
                    if (sqlCnxSesion != 0) LogTrace.Graba_Sesion_Trace(sqlTipoOperacion, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, sqlCnxSesion, Forma_Base, apl.sql);
                }

                // The general trace is written for every outcome that reaches this point,
                // including the "Usuario no existe" and empty-result cases.
                LogTrace.GrabaTrace(pUsuario, apl.sql);
                miConexion.Close();
                return jsonReturn;

            }

            catch (Exception ex)
            {
                // The message is wrapped as ERROR[...], unlike the "ERROR : Usuario no existe"
                // text used for a missing user.
                jsonReturn = "ERROR[" + ex.Message + "]";
                if (miConexion.State == ConnectionState.Open) miConexion.Close();
                // A session trace is written only if a session id had already been read. It uses
                // pAmbiente and the incoming Id_Num_cnxSesion, not the values used on success.
                if (sqlCnxSesion != 0) LogTrace.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, apl.sql, true, jsonReturn);
                LogTrace.GrabaTrace(pUsuario, apl.sql, true, jsonReturn);
                LogTrace.GrabaError(jsonReturn);
                return jsonReturn;

            }

        }

        /// <summary>
        /// Same connection check and parameter order as ValidaAcceso, but it calls
        /// ConsultaUsuarioMaestro_pUP and returns a six-field string with no session id and no
        /// literal marker.
        /// </summary>
        public string ValidaAccesoMaestro(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base)
        {

            TraceLog LogTrace = new TraceLog();
            string jsonReturn = string.Empty;
            DataSet odataresult = new DataSet();
            int sqlCnxSesion = 0;
            int sqlTipoOperacion = 0;


            SqlConnection miConexion = new SqlConnection();
            clsStoredProcedure apl = new clsStoredProcedure(miConexion);

            Encriptar_DesEncriptar.CCryptorEngine objEncryptor = new Encriptar_DesEncriptar.CCryptorEngine();
            string lpClave = objEncryptor.Desencriptar(lclave_log);
            string cadenaConexion = "server=" + lservidor + ";" + "database=" + lbasedatos + ";" + "uid=" + lusuario_log + ";" + "pwd=" + lpClave;

            try
            {
                miConexion.ConnectionString = cadenaConexion;
                miConexion.Open();
                miConexion.Close();

                apl.reset();
                apl.parametros.add(pUsuario);
                apl.parametros.add(pClave);
                apl.parametros.add(pId_Num_Aplicacion);

                // The user name, password and application id are sent in the same order as for
                // ConsultaUsuario_pUP.
                odataresult = apl.exec("ConsultaUsuarioMaestro_pUP");

                // Only an empty table yields an error. Existe is copied into the result, not
                // checked. A row with Id_Residencia 12, Existe 1, Bit_CambioClave 0, Bit_Activo 1,
                // Desc_Residencia "Casa A" and Codigo_Residencia "A1" gives "12:1:0:1:Casa A:A1".
                if (odataresult.Tables[0].Rows.Count == 0)
                { jsonReturn = "ERROR : Usuario no existe"; }

                else jsonReturn = odataresult.Tables[0].Rows[0]["Id_Residencia"].ToString() + ":" + 
                                                        odataresult.Tables[0].Rows[0]["Existe"].ToString() + ":" + 
                                                        odataresult.Tables[0].Rows[0]["Bit_CambioClave"].ToString() + ":" + 
                                                        odataresult.Tables[0].Rows[0]["Bit_Activo"].ToString() + ":" + 
                                                        odataresult.Tables[0].Rows[0]["Desc_Residencia"].ToString() + ":" + 
                                                        odataresult.Tables[0].Rows[0]["Codigo_Residencia"].ToString();

                sqlTipoOperacion = 1;
                if (sqlCnxSesion != 0) LogTrace.Graba_Sesion_Trace(sqlTipoOperacion, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, sqlCnxSesion, Forma_Base, apl.sql);
                LogTrace.GrabaTrace(pUsuario, apl.sql);
                miConexion.Close();
                return jsonReturn;

            }

            catch (Exception ex)
            {
                jsonReturn = "ERROR[" + ex.Message + "]";
                if (miConexion.State == ConnectionState.Open) miConexion.Close();
                if (sqlCnxSesion != 0) LogTrace.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, apl.sql, true, jsonReturn);
                LogTrace.GrabaTrace(pUsuario, apl.sql, true, jsonReturn);
                LogTrace.GrabaError(jsonReturn);
                return jsonReturn;

            }

        }

        /// <summary>
        /// Records the end of a session by sending the operation code "F" with the user,
        /// application, session, machine and form to cnxSesion_pUP.
        /// </summary>
        public string SalidaSistema(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base, int pId_Usuario)
        {

            TraceLog LogTrace = new TraceLog();
            string jsonReturn = string.Empty;
            DataSet odataresult = new DataSet();


            SqlConnection miConexion = new SqlConnection();
            clsStoredProcedure apl = new clsStoredProcedure(miConexion);

            Encriptar_DesEncriptar.CCryptorEngine objEncryptor = new Encriptar_DesEncriptar.CCryptorEngine();
            string lpClave = objEncryptor.Desencriptar(lclave_log);
            string cadenaConexion = "server=" + lservidor + ";" + "database=" + lbasedatos + ";" + "uid=" + lusuario_log + ";" + "pwd=" + lpClave;

            try
            {
                miConexion.ConnectionString = cadenaConexion;
                // Fails early on an unreachable server, before any trace is written.
                miConexion.Open();
                miConexion.Close();
   
                apl.reset();
                // Ten values in fixed order: the code, four identifiers, the form, two empty
                // strings and two zeros.
                apl.parametros.add("F");
                apl.parametros.add(pId_Usuario);
                apl.parametros.add(pId_Num_Aplicacion);
                apl.parametros.add(Id_Num_cnxSesion);
                apl.parametros.add(pNom_Equipo);
                apl.parametros.add(Forma_Base);
                apl.parametros.add("");
                apl.parametros.add("");
                apl.parametros.add(0);
                apl.parametros.add(0);

                // The traces are written before the procedure runs, so they exist even when it
                // then fails. In that case the catch adds an error-flagged pair.
                LogTrace.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, apl.sql);
                LogTrace.GrabaTrace(pUsuario, apl.sql);

                // The returned DataSet is not used in the result.
                odataresult = apl.exec("cnxSesion_pUP");

                miConexion.Close();
                // Success returns the empty string, so callers detect failure only by the ERROR[
                // prefix.
                return jsonReturn;

            }

            catch (Exception ex)
            {
                jsonReturn = "ERROR[" + ex.Message + "]";
                if (miConexion.State == ConnectionState.Open) miConexion.Close();
                LogTrace.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, apl.sql, true, jsonReturn);
                LogTrace.GrabaTrace(pUsuario, apl.sql, true, jsonReturn);
                LogTrace.GrabaError(jsonReturn);
                return jsonReturn;

            }

        }

        /// <summary>
        /// Sends pId_Usuario, the operation code "C" and the new Clave_Usuario to CambiaClave_pUP.
        /// Returns an empty string on success or ERROR[message] on failure.
        /// </summary>
        public string CambioClave(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base, int pId_Usuario, String Clave_Usuario)
        {

            TraceLog LogTrace = new TraceLog();
            string jsonReturn = string.Empty;
            DataSet odataresult = new DataSet();


            SqlConnection miConexion = new SqlConnection();
            clsStoredProcedure apl = new clsStoredProcedure(miConexion);

            Encriptar_DesEncriptar.CCryptorEngine objEncryptor = new Encriptar_DesEncriptar.CCryptorEngine();
            string lpClave = objEncryptor.Desencriptar(lclave_log);
            string cadenaConexion = "server=" + lservidor + ";" + "database=" + lbasedatos + ";" + "uid=" + lusuario_log + ";" + "pwd=" + lpClave;

            try
            {
                miConexion.ConnectionString = cadenaConexion;
                miConexion.Open();
                miConexion.Close();

                apl.reset();
                apl.parametros.add(pId_Usuario);
                apl.parametros.add("C");
                apl.parametros.add(Clave_Usuario);

                // Any result set is discarded; only an exception, turned into ERROR[...] by the
                // catch, signals that the change failed.
                apl.exec("CambiaClave_pUP");

                LogTrace.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, apl.sql);
                LogTrace.GrabaTrace(pUsuario, apl.sql);

                miConexion.Close();
                // Stays empty on success because nothing in the try block assigns jsonReturn.
                return jsonReturn;

            }

            catch (Exception ex)
            {
                jsonReturn = "ERROR[" + ex.Message + "]";
                if (miConexion.State == ConnectionState.Open) miConexion.Close();
                LogTrace.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, apl.sql, true, jsonReturn);
                LogTrace.GrabaTrace(pUsuario, apl.sql, true, jsonReturn);
                LogTrace.GrabaError(jsonReturn);
                return jsonReturn;

            }

        }

    }

}
