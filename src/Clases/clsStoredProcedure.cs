/*
 * Builds a parameterized call to one stored procedure, runs it and returns all its result sets in
 * a DataSet. Callers fill parametros, call exec and then read sql. exec never clears the list, so
 * reset is needed before the object is reused. Fill opens a closed connection and closes it again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;

namespace webapiControl.Clases
{
    /// <summary>
    /// Runs one stored procedure on the given connection. The values added to "parametros" are
    /// sent in order as positional parameters, and "sql" holds the call written out for the
    /// traces.
    /// </summary>
    public class clsStoredProcedure
    {
        public Parametros parametros = new Parametros();
        public string sql = string.Empty;
        private SqlConnection conexion;

        public clsStoredProcedure(SqlConnection pConexion)
        {
            conexion = pConexion;
        }

        public void reset()
        {
            parametros.Clear();
            sql = string.Empty;
        }

        public DataSet exec(string procedure)
        {
            string nombre = procedure.Trim();
            List<string> marcadores = new List<string>();
            List<string> valores = new List<string>();
            SqlCommand comando = new SqlCommand();
            comando.Connection = conexion;
            foreach (object valor in parametros)
            {
                // Each marker is numbered from the count before it is added, so three values give
                // @p0, @p1 and @p2.
                string marcador = "@p" + marcadores.Count;
                // A null value is replaced by DBNull.Value so the parameter is still sent, as SQL
                // NULL.
                comando.Parameters.AddWithValue(marcador, valor ?? DBNull.Value);
                marcadores.Add(marcador);
                valores.Add(TextoSql(valor));
            }
            // The values go by position, as typed parameters of the call.
            comando.CommandText = "exec " + nombre + " " + string.Join(", ", marcadores);
            // This is set before Fill runs, so sql shows the attempted call even when the
            // execution throws.
            sql = "exec " + nombre + " " + string.Join(", ", valores);

            DataSet resultado = new DataSet();
            new SqlDataAdapter(comando).Fill(resultado);
            return resultado;
        }

        /// <summary>
        /// These literals serve only the trace. Quotes are doubled, so it's gives 'it''s', and
        /// bools become 1 or 0. Numbers use the invariant culture, so 2.5m prints as 2.5 on any
        /// machine.
        /// </summary>
        private static string TextoSql(object valor)
        {
            if (valor == null) return "NULL";
            if (valor is string) return "'" + ((string)valor).Replace("'", "''") + "'";
            if (valor is bool) return (bool)valor ? "1" : "0";
            if (valor is DateTime) return "'" + ((DateTime)valor).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "'";
            return Convert.ToString(valor, CultureInfo.InvariantCulture);
        }

        public class Parametros : List<object>
        {
            public void add(object valor)
            {
                Add(valor);
            }

            public void add()
            {
                Add(null);
            }
        }
    }
}
