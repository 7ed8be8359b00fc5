/*
 * Records application traces and errors either in SQL Server through stored procedures or in text
 * files, chosen on each call by the activarlog_error_archivo setting. GrabaTrace and GrabaError
 * hand off to GrabaTraceDB and GrabaErrorDB when that setting is "NO"; otherwise they append to a
 * per-user daily trace file or a shared error file. Each database method builds its connection
 * from appSettings, decrypting the stored password with CCryptorEngine. For trace and session
 * text, it also encrypts the command when Encriptar is "SI". Registrar_Session_Comando stores
 * session commands and reports its own failure through the error overload of Graba_Sesion_Trace,
 * then GrabaTrace and GrabaError. Exceptions thrown inside the try blocks are caught here and not
 * rethrown.
 */
using System;
using System.IO;
using System.Configuration;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Data;
using Encriptar_DesEncriptar;

namespace webapiControl.Clases
{
    class TraceLog
    {
        /// <summary>
        /// The four connection settings are read once, when a TraceLog is constructed, and only
        /// Registrar_Session_Comando uses these fields. The other database methods read the same
        /// keys again on each call. If a key is missing, ToString throws and construction fails.
        /// </summary>
        public string lservidor = ConfigurationManager.AppSettings["servidor"].ToString();
        public string lbasedatos = ConfigurationManager.AppSettings["basedatos"].ToString();
        public string lusuario_log = ConfigurationManager.AppSettings["usuario_log"].ToString();
        public string lclave_log = ConfigurationManager.AppSettings["clave_log"].ToString();

        /// <summary>
        /// Writes one session command through cnxSesion_pUP. The caller supplies pCveOperacion,
        /// pId_Usuario, the error text and the error bit; the two Graba_Sesion_Trace overloads fix
        /// the first two to "M" and 0 and choose the bit.
        /// </summary>
        public void Registrar_Session_Comando(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base, string pCveOperacion, int pId_Usuario, string pDesc_Comando, string pDesc_Error, int pBit_Error)
        {
            string mensajeError = string.Empty;
            DataSet dataSet = new DataSet();

            SqlConnection cnnx = new SqlConnection();
            clsStoredProcedure SP = new clsStoredProcedure(cnnx);

            CCryptorEngine objCriptoEngines = new CCryptorEngine();
            // The password setting goes through Desencriptar before it is placed in the connection
            // string.
            string clave_desencriptar = objCriptoEngines.Desencriptar(lclave_log);
            string pConection = "server=" + lservidor + ";database=" + lbasedatos + ";uid=" + lusuario_log + ";pwd=" + clave_desencriptar;

            string encriptar = ConfigurationManager.AppSettings["Encriptar"].ToString();
            int id_encriptado = 0;
            // Only the exact text "SI" turns on encryption, case included. In that case the
            // command is replaced by its encrypted form, and id_encriptado, sent as the last
            // parameter, becomes 1.
            if (encriptar == "SI")
            {
                pDesc_Comando = objCriptoEngines.Encriptar(pDesc_Comando);
                id_encriptado = 1;
            }

            try
            {
                // The string is assigned inside the try, so a malformed connection string is
                // handled by the catch below like any other failure.
                cnnx.ConnectionString = pConection;

                SP.reset();
                // The values are added without names, so this sequence alone decides which value
                // lands in which parameter of cnxSesion_pUP. Changing the order needs the same
                // change on the procedure side.
                SP.parametros.add(pCveOperacion);
                SP.parametros.add(pId_Usuario);
                SP.parametros.add(pId_Num_Aplicacion);
                SP.parametros.add(Id_Num_cnxSesion);
                SP.parametros.add(pNom_Equipo);
                SP.parametros.add(Forma_Base);
                SP.parametros.add(pDesc_Comando);
                SP.parametros.add(pDesc_Error);
                SP.parametros.add(pBit_Error);
                SP.parametros.add(id_encriptado);
                SP.exec("cnxSesion_pUP");
                // On success, the trace receives SP.sql as left by exec, not pDesc_Comando itself.
                GrabaTrace(pUsuario, SP.sql);
                cnnx.Close();
            }
            catch (Exception ex)
            {
                mensajeError = "ERROR[" + ex.Message + "]";

                if (cnnx.State == ConnectionState.Open)
                    cnnx.Close();

                // The failure goes through the error overload, which calls this method again with
                // the error bit set to 1, once: a failure of that call is only written to the trace
                // and error logs.
                if (pBit_Error == 0)
                    Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, SP.sql, true, mensajeError);

                // The failure is then written to the trace with its message and to the error log;
                // each goes to files or the database as activarlog_error_archivo decides.
                GrabaTrace(pUsuario, SP.sql, true, mensajeError);

                GrabaError(mensajeError);
            }
        }

        /// <summary>
        /// Records a successful session command with operation "M", user id 0, empty error text and
        /// error bit 0. Because the bit is 0, a failure inside it is retried once as an error
        /// record.
        /// </summary>
        public void Graba_Sesion_Trace(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base, string pDesc_Comando)
        {
            Registrar_Session_Comando(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, "M", 0, pDesc_Comando, "", 0);
        }

        /// <summary>
        /// Records a failed command with the same fixed "M" and 0, pMensajeError as the error text,
        /// and error bit 1. With the bit at 1, Registrar_Session_Comando does not call back here
        /// when it fails.
        /// </summary>
        public void Graba_Sesion_Trace(int pAmbiente, string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base, string pDesc_Comando, bool pError, string pMensajeError)
        {
            Registrar_Session_Comando(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, "M", 0, pDesc_Comando, pMensajeError, 1);
        }

        public void GrabaTraceDB(string pUsuario, string pComando)
        {
            // Only the exact value "NO" turns the database trace off; any other value, even "no",
            // writes. The file route in GrabaTrace, by contrast, writes only on "SI".
            if (System.Configuration.ConfigurationManager.AppSettings["activartrace"].ToString() == "NO")
            {
            }
            else
            {
                CCryptorEngine objCriptoEngines = new CCryptorEngine();
                // These settings are read again on every call rather than taken from the fields
                // filled at construction.
                string servidor = ConfigurationManager.AppSettings["servidor"].ToString();
                string basedatos = ConfigurationManager.AppSettings["basedatos"].ToString();
                string usuario_log = ConfigurationManager.AppSettings["usuario_log"].ToString();
                string clave_log = ConfigurationManager.AppSettings["clave_log"].ToString();
                string encriptar = ConfigurationManager.AppSettings["Encriptar"].ToString();                                      
                string clave_desencriptar = objCriptoEngines.Desencriptar(clave_log);

                string mensajeError = string.Empty;

                SqlConnection cnnx = new SqlConnection();
                clsStoredProcedure SP = new clsStoredProcedure(cnnx);
                string pConection = "server=" + servidor + ";database=" + basedatos + ";uid=" + usuario_log + ";pwd=" + clave_desencriptar;

                int id_encriptado = 0;
                // This follows the same encryption rule as Registrar_Session_Comando: "SI"
                // replaces pComando with its encrypted form and sets the flag sent last.
                if (encriptar == "SI")
                {
                    pComando = objCriptoEngines.Encriptar(pComando);
                    id_encriptado = 1;
                }

                try
                {
                    cnnx.ConnectionString = pConection;

                    SP.reset();
                    SP.parametros.add(pUsuario);
                    SP.parametros.add(pComando);
                    // The two argument-less adds occupy the places where the four-argument
                    // overload sends pError and pMensajeError, so logRegistraTraceAplicacion_pUP
                    // gets five values either way.
                    SP.parametros.add();
                    SP.parametros.add();
                    SP.parametros.add(id_encriptado);
                    SP.exec("logRegistraTraceAplicacion_pUP");
                    cnnx.Close();
                }
                catch (Exception ex)
                {
                    mensajeError = "ERROR[" + ex.Message + "]";

                    if (cnnx.State == ConnectionState.Open)
                        cnnx.Close();

                    // Failures go straight to GrabaErrorDB, so they are stored in the database
                    // even when activarlog_error_archivo would send errors to files.
                    GrabaErrorDB(mensajeError);
                }
            }
        }

        /// <summary>
        /// Follows the same steps as the two-argument overload, with pError and pMensajeError
        /// filling the third and fourth parameters.
        /// </summary>
        public void GrabaTraceDB(string pUsuario, string pComando, bool pError, string pMensajeError)
        {
            if (System.Configuration.ConfigurationManager.AppSettings["activartrace"].ToString() == "NO")
            {
            }
            else
            {
                CCryptorEngine objCriptoEngines = new CCryptorEngine();
                string servidor = ConfigurationManager.AppSettings["servidor"].ToString();
                string basedatos = ConfigurationManager.AppSettings["basedatos"].ToString();
                string usuario_log = ConfigurationManager.AppSettings["usuario_log"].ToString();
                string clave_log = ConfigurationManager.AppSettings["clave_log"].ToString();
                string encriptar = ConfigurationManager.AppSettings["Encriptar"].ToString();
                string clave_desencriptar = objCriptoEngines.Desencriptar(clave_log);

                string mensajeError = string.Empty;

                SqlConnection cnnx = new SqlConnection();
                clsStoredProcedure SP = new clsStoredProcedure(cnnx);
                string pConection = "server=" + servidor + ";database=" + basedatos + ";uid=" + usuario_log + ";pwd=" + clave_desencriptar;

                int id_encriptado = 0;
                if (encriptar == "SI")
                {
                    pComando = objCriptoEngines.Encriptar(pComando);
                    id_encriptado = 1;
                }

                try
                {
                    cnnx.ConnectionString = pConection;

                    SP.reset();
                    SP.parametros.add(pUsuario);
                    SP.parametros.add(pComando);
                    SP.parametros.add(pError);
                    SP.parametros.add(pMensajeError);
                    SP.parametros.add(id_encriptado);
                    SP.exec("logRegistraTraceAplicacion_pUP");
                    cnnx.Close();
                }
                catch (Exception ex)
                {
                    mensajeError = "ERROR[" + ex.Message + "]";

                    if (cnnx.State == ConnectionState.Open)
                        cnnx.Close();

                    GrabaErrorDB(mensajeError);
                }
            }
        }

        /// <summary>
        /// Stores one error text through logRegistraErrorAplicacion_pUP. The text is never
        /// encrypted, and neither Encriptar nor activartrace is read, so this write happens
        /// whatever those settings are.
        /// </summary>
        public void GrabaErrorDB(string pError)
        {
            CCryptorEngine objCriptoEngines = new CCryptorEngine();
            string servidor = ConfigurationManager.AppSettings["servidor"].ToString();
            string basedatos = ConfigurationManager.AppSettings["basedatos"].ToString();
            string usuario_log = ConfigurationManager.AppSettings["usuario_log"].ToString();
            string clave_log = ConfigurationManager.AppSettings["clave_log"].ToString();
            string clave_desencriptar = objCriptoEngines.Desencriptar(clave_log);

            string mensajeError = string.Empty;

            SqlConnection cnnx = new SqlConnection();
            clsStoredProcedure SP = new clsStoredProcedure(cnnx);
            string pConection = "server=" + servidor + ";database=" + basedatos + ";uid=" + usuario_log + ";pwd=" + clave_desencriptar;
            
            try
            {
                cnnx.ConnectionString = pConection;

                SP.reset();
                SP.parametros.add(pError);
                SP.exec("logRegistraErrorAplicacion_pUP");
                cnnx.Close();
            }
            catch (Exception ex)
            {
                // This method calls no other logger, so a failure here ends error reporting: it is
                // caught and nothing more is recorded.
                mensajeError = "ERROR[" + ex.Message + "]";

                if (cnnx.State == ConnectionState.Open)
                    cnnx.Close();
            }
        }

        /// <summary>
        /// Makes a user name usable as part of a file name by replacing every character listed by
        /// Path.GetInvalidFileNameChars with '_'. For example, on Windows "sales/op:1" becomes
        /// "sales_op_1".
        /// </summary>
        private static string NombreArchivoUsuario(string pUsuario)
        {
            if (pUsuario == null)
                return pUsuario;

            foreach (char c in Path.GetInvalidFileNameChars())
                pUsuario = pUsuario.Replace(c, '_');

            return pUsuario;
        }

        public void GrabaTrace(string pUsuario, string pComando)
        {
            // Only the exact value "NO" routes the trace to the database; any other value keeps it
            // in files.
            if (System.Configuration.ConfigurationManager.AppSettings["activarlog_error_archivo"].ToString() == "NO")
            {
                GrabaTraceDB(pUsuario, pComando);
            }
            else
            {
                try
                {
                    string carpeta_archivos = System.Configuration.ConfigurationManager.AppSettings["carpeta_archivos"].ToString();
                    string activartrace = System.Configuration.ConfigurationManager.AppSettings["activartrace"].ToString();
                    string ruta_trace = System.Configuration.ConfigurationManager.AppSettings["ruta_inicial"].ToString();
                    // The trace folder is ruta_inicial, a backslash, carpeta_archivos and a
                    // trailing backslash; for example, "D:\logs" and "traza" give
                    // "D:\logs\traza\".
                    ruta_trace = ruta_trace + "\\" + carpeta_archivos + "\\";

                    if (!Directory.Exists(ruta_trace))
                    {
                        Directory.CreateDirectory(ruta_trace); // Create directory.
                    }

                    // Logs
                    if (activartrace == "SI")
                    {
                        // Line breaks are removed so each call stays on one line. A null pComando
                        // throws here, outside the inner try, so it ends up in the outer catch's
                        // fallback file.
                        string strnewLine = Regex.Replace(pComando, @"\r\n?|\n", "");
                        // Each user gets one file per day, and the month and day are not
                        // zero-padded: user "op1" in month 3 on day 5 writes to
                        // "op1_<year>_3_5.log" inside the trace folder.
                        string errorFile = ruta_trace + NombreArchivoUsuario(pUsuario) + "_" + DateTime.Now.Year.ToString() + "_" + DateTime.Now.Month.ToString() + "_" + DateTime.Now.Day.ToString() + ".log";
                        try
                        {
                            // If opening or writing the daily file fails, the inner catch swallows
                            // the failure and there is no fallback.
                            StreamWriter w = new StreamWriter(errorFile, true);
                            string dateTime = string.Format("{0:dd}/{0:MM}/{0:yyyy} {0:HH}:{0:mm}:{0:ss}", DateTime.Now);
                            // Each line holds the command, two tabs, "-->", two tabs, and the time
                            // as dd/MM/yyyy HH:mm:ss.
                            string line = string.Format("{0}\t\t{1}\t\t{2}", strnewLine, "-->", dateTime);
                            w.WriteLine(line);
                            w.Close();
                            w = null;
                        }
                        catch
                        {
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures reading the settings or creating the folder are appended instead to
                    // ruta_archivos joined directly with archivo_error, with no separator added,
                    // so ruta_archivos must end with one. If this write fails too, nothing is
                    // recorded.
                    try
                    {
                        string ruta_archivos = System.Configuration.ConfigurationManager.AppSettings["ruta_archivos"].ToString();
                        string archivo_error = System.Configuration.ConfigurationManager.AppSettings["archivo_error"].ToString();
                        string errorFile = ruta_archivos + archivo_error;
                        StreamWriter w = new StreamWriter(errorFile, true);
                        string dateTime = string.Format("{0:dd}/{0:MM}/{0:yyyy} {0:HH}:{0:mm}:{0:ss}", DateTime.Now);
                        string line = string.Format("{0}\t\t{1}\t\t{2}", ex.Message, "-->", dateTime);
                        w.WriteLine(line);
                        w.Close();
                        w = null;
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// File handling is the same as in the two-argument overload. pError and pMensajeError
        /// reach only the database route, so the file line carries no error flag or message.
        /// </summary>
        public void GrabaTrace(string pUsuario, string pComando, bool pError, string pMensajeError)
        {
            if (System.Configuration.ConfigurationManager.AppSettings["activarlog_error_archivo"].ToString() == "NO")
            {
                GrabaTraceDB(pUsuario, pComando, pError, pMensajeError);
            }
            else
            {
                try
                {
                    string carpeta_archivos = System.Configuration.ConfigurationManager.AppSettings["carpeta_archivos"].ToString();
                    string activartrace = System.Configuration.ConfigurationManager.AppSettings["activartrace"].ToString();
                    string ruta_trace = System.Configuration.ConfigurationManager.AppSettings["ruta_inicial"].ToString();
                    ruta_trace = ruta_trace + "\\" + carpeta_archivos + "\\";

                    if (!Directory.Exists(ruta_trace))
                    {
                        Directory.CreateDirectory(ruta_trace); // Create directory.
                    }

                    // Logs
                    if (activartrace == "SI")
                    {
                        string strnewLine = Regex.Replace(pComando, @"\r\n?|\n", "");
                        string errorFile = ruta_trace + NombreArchivoUsuario(pUsuario) + "_" + DateTime.Now.Year.ToString() + "_" + DateTime.Now.Month.ToString() + "_" + DateTime.Now.Day.ToString() + ".log";
                        try
                        {
                            StreamWriter w = new StreamWriter(errorFile, true);
                            string dateTime = string.Format("{0:dd}/{0:MM}/{0:yyyy} {0:HH}:{0:mm}:{0:ss}", DateTime.Now);
                            string line = string.Format("{0}\t\t{1}\t\t{2}", strnewLine, "-->", dateTime);

                            w.WriteLine(line);
                            w.Close();
                            w = null;
                        }
                        catch
                        {
                        }
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        string ruta_archivos = System.Configuration.ConfigurationManager.AppSettings["ruta_archivos"].ToString();
                        string archivo_error = System.Configuration.ConfigurationManager.AppSettings["archivo_error"].ToString();
                        string errorFile = ruta_archivos + archivo_error;
                        StreamWriter w = new StreamWriter(errorFile, true);
                        string dateTime = string.Format("{0:dd}/{0:MM}/{0:yyyy} {0:HH}:{0:mm}:{0:ss}", DateTime.Now);
                        string line = string.Format("{0}\t\t{1}\t\t{2}", ex.Message, "-->", dateTime);
                        w.WriteLine(line);
                        w.Close();
                        w = null;
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Routes one error message. It goes to GrabaErrorDB when activarlog_error_archivo is "NO";
        /// otherwise it goes to the shared error file, which is written only when activarlog_error
        /// is "SI", regardless of activartrace.
        /// </summary>
        public void GrabaError(string pError)
        {
            if (System.Configuration.ConfigurationManager.AppSettings["activarlog_error_archivo"].ToString() == "NO")
            {
                GrabaErrorDB(pError);
            }
            else
            {
                try
                {
                    string carpeta_archivos = System.Configuration.ConfigurationManager.AppSettings["carpeta_archivos"].ToString();
                    string archivo_error = System.Configuration.ConfigurationManager.AppSettings["archivo_error"].ToString();
                    string activarlog_error = System.Configuration.ConfigurationManager.AppSettings["activarlog_error"].ToString();
                    string ruta_trace = System.Configuration.ConfigurationManager.AppSettings["ruta_inicial"].ToString();
                    ruta_trace = ruta_trace + "\\" + carpeta_archivos + "\\";

                    if (!Directory.Exists(ruta_trace))
                    {
                        Directory.CreateDirectory(ruta_trace); // Crea el directroio.
                    }

                    // Log
                    if (activarlog_error == "SI")
                    {
                        // All users share this file, named by archivo_error inside the trace
                        // folder; the fallback below uses the same name under ruta_archivos.
                        string errorFile = ruta_trace + archivo_error;
                        try
                        {
                            // File.AppendText creates the file if it does not exist. Unlike trace
                            // lines, error lines put the time first, followed by a single tab and
                            // the message.
                            StreamWriter w = File.AppendText(errorFile);
                            w.WriteLine(string.Format("{0:dd}/{0:MM}/{0:yyyy} {0:HH}:{0:mm}:{0:ss}\t{1}", DateTime.Now, pError));
                            w.Close();
                            w = null;
                        }
                        catch
                        {
                        }
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        // This is the same fallback as in GrabaTrace: the failure message goes to
                        // ruta_archivos plus archivo_error, and a failure there is dropped.
                        string ruta_archivos = System.Configuration.ConfigurationManager.AppSettings["ruta_archivos"].ToString();
                        string archivo_error = System.Configuration.ConfigurationManager.AppSettings["archivo_error"].ToString();
                        string errorFile = ruta_archivos + archivo_error;
                        StreamWriter w = new StreamWriter(errorFile, true);
                        string dateTime = string.Format("{0:dd}/{0:MM}/{0:yyyy} {0:HH}:{0:mm}:{0:ss}", DateTime.Now);
                        string line = string.Format("{0}\t\t{1}\t\t{2}", ex.Message, "-->", dateTime);
                        w.WriteLine(line);
                        w.Close();
                        w = null;
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
