/*
 * Saves a file record through the stored-procedure helper, returning the procedure's DataSet as
 * JSON on success or an ERROR[message] string on failure. The connection string comes from four
 * application settings, with clave_log passed through Desencriptar. Session and user traces are
 * written from the helper's sql text on both paths, and failures are also sent to GrabaError.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using webapiControl.Clases;

namespace webapiControl.Database
{
    class ArchivoDB
    {
        /// <summary>
        /// Read at construction; a missing key leaves AppSettings returning null, so ToString
        /// throws before any method can run.
        /// </summary>
        public string lservidor = System.Configuration.ConfigurationManager.AppSettings["servidor"].ToString();
        public string lbasedatos = System.Configuration.ConfigurationManager.AppSettings["basedatos"].ToString();
        public string lusuario_log = System.Configuration.ConfigurationManager.AppSettings["usuario_log"].ToString();
        public string lclave_log = System.Configuration.ConfigurationManager.AppSettings["clave_log"].ToString();

        /// <summary>
        /// pBit_PDF, pBit_XML and pBit_Imagen go to the procedure as three separate flags rather
        /// than one type value, and pId_Archivo_GD is sent as a string after them.
        /// </summary>
        public string Archivo_pUP(int pAmbiente, 
                                            // TraceLog
                                            string pUsuario, string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion, string Forma_Base,
                                            int pId_Usuario, string pCve_Operacion, int pId_Archivo, string pNom_Archivo, string pRuta_Archivo, bool pBit_PDF, 
                                            bool pBit_XML, bool pBit_Imagen, string pId_Archivo_GD)
        {
            TraceLog objTraceLog = new TraceLog();

            string vResultado = string.Empty;
            DataSet dstDatos = new DataSet();
            // SQL
            SqlConnection conexion = new SqlConnection();
            clsStoredProcedure VR_StoreProcedure = new clsStoredProcedure(conexion);
            Encriptar_DesEncriptar.CCryptorEngine oEncriptar_DesEncriptar = new Encriptar_DesEncriptar.CCryptorEngine();
            string vDesencriptado = oEncriptar_DesEncriptar.Desencriptar(lclave_log);
            // Built outside the try, so a failure here propagates to the caller without trace
            // entries.
            string vCadenaConexion = "server=" + lservidor + ";database=" + lbasedatos + ";uid=" + lusuario_log + ";pwd=" + vDesencriptado;
            try
            {
                conexion.ConnectionString = vCadenaConexion;
                VR_StoreProcedure.reset();
                VR_StoreProcedure.parametros.add(pId_Usuario);
                VR_StoreProcedure.parametros.add(pCve_Operacion);

                // Positional adds: the id, name and path must stay ahead of the three flags for
                // each value to keep its position.
                VR_StoreProcedure.parametros.add(pId_Archivo);
                VR_StoreProcedure.parametros.add(pNom_Archivo);
                VR_StoreProcedure.parametros.add(pRuta_Archivo);
                VR_StoreProcedure.parametros.add(pBit_PDF);
                VR_StoreProcedure.parametros.add(pBit_XML);
                VR_StoreProcedure.parametros.add(pBit_Imagen);
                VR_StoreProcedure.parametros.add(pId_Archivo_GD);

                dstDatos = VR_StoreProcedure.exec("Archivo_pUP ");

                objTraceLog.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, VR_StoreProcedure.sql);
                objTraceLog.GrabaTrace(pUsuario, VR_StoreProcedure.sql);
                // Reached only when exec and both trace writes succeed.
                conexion.Close();

                string VR_Json = Newtonsoft.Json.JsonConvert.SerializeObject(dstDatos);
                return VR_Json;
            }
            catch (Exception ex)
            {
                // With an exception message of Timeout expired the caller receives ERROR[Timeout
                // expired] and no JSON.
                vResultado = "ERROR[" + ex.Message + "]";
                if (conexion.State == System.Data.ConnectionState.Open)
                    conexion.Close();

                objTraceLog.Graba_Sesion_Trace(pAmbiente, pUsuario, pClave, pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion, Forma_Base, VR_StoreProcedure.sql, true, vResultado);
                objTraceLog.GrabaTrace(pUsuario, VR_StoreProcedure.sql, true, vResultado);
                objTraceLog.GrabaError(vResultado);

                return vResultado;
            }
        }
    }
}
