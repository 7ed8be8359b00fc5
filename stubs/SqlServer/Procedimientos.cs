// Stand-in for SQL Server (used because SQL Server can't be installed here): the answers to the
// stored procedures. Users come from a tab-separated file; sessions and password changes live
// only in memory. Any procedure not handled here gets one row echoing its name and parameters.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace SqlServerStub
{
    /// <summary>One result set with at most one row: column names and the row's values (which also give the types).</summary>
    class Resultado
    {
        public List<string> Nombres = new List<string>();
        public List<Valor> Valores = new List<Valor>();
        /// <summary>
        /// Each answer here has one row or none, while SQL Server returns every row a procedure
        /// selects, possibly in several result sets.
        /// </summary>
        public bool SinFilas;

        public void Agregar(string nombre, Valor valor) { Nombres.Add(nombre); Valores.Add(valor); }
    }

    class Procedimientos
    {
        readonly object cerrojo = new object();
        readonly string[] columnas;
        readonly List<string[]> usuarios = new List<string[]>();
        readonly Dictionary<long, string[]> sesiones = new Dictionary<long, string[]>();
        long siguienteSesion = 1000;

        public Procedimientos(string archivo)
        {
            string[] lineas = File.ReadAllLines(archivo);
            columnas = lineas[0].Split('\t');
            for (int i = 1; i < lineas.Length; i++)
            {
                if (lineas[i].Trim().Length == 0) continue;
                string[] usuario = lineas[i].Split('\t');
                Array.Resize(ref usuario, columnas.Length);
                usuarios.Add(Array.ConvertAll(usuario, c => c ?? ""));
            }
        }

        public Resultado Ejecutar(string nombre, List<Valor> p)
        {
            string Texto(int i) => i < p.Count ? Convert.ToString(p[i].V, CultureInfo.InvariantCulture) ?? "" : "";
            long Numero(int i) => long.TryParse(Texto(i), NumberStyles.Integer, CultureInfo.InvariantCulture, out long n) ? n : -1;
            Console.WriteLine(nombre + " " + string.Join(", ", p));

            var r = new Resultado();
            lock (cerrojo)
            {
                switch (nombre.ToLowerInvariant())
                {
                    case "consultausuario_pup":
                    {
                        string[] u = Buscar(Texto(0), Texto(1));
                        if (u == null)
                        {
                            r.Agregar("Existe", Valor.Int(0));
                            r.Agregar("Bit_Usuario_Maestro", Valor.Int(0));
                            r.Agregar("Id_Num_cnxSesion", Valor.Int(0));
                            return r;
                        }
                        long sesion = siguienteSesion++;
                        sesiones[sesion] = u;
                        Usuario(r, u);
                        r.Agregar("Existe", Valor.Int(1));
                        r.Agregar("Id_Num_cnxSesion", Valor.Int(sesion));
                        return r;
                    }
                    case "consultausuariomaestro_pup":
                    {
                        string[] u = Buscar(Texto(0), Texto(1));
                        r.Agregar("Id_Residencia", u == null ? Valor.Int(0) : DelArchivo(u, "Id_Residencia"));
                        r.Agregar("Existe", Valor.Int(u == null ? 0 : 1));
                        r.Agregar("Bit_CambioClave", u == null ? Valor.Int(0) : DelArchivo(u, "Bit_CambioClave"));
                        r.Agregar("Bit_Activo", u == null ? Valor.Int(0) : DelArchivo(u, "Bit_Activo"));
                        r.Agregar("Desc_Residencia", u == null ? Valor.Texto("") : DelArchivo(u, "Desc_Residencia"));
                        r.Agregar("Codigo_Residencia", u == null ? Valor.Texto("") : DelArchivo(u, "Codigo_Residencia"));
                        return r;
                    }
                    case "datosusuario_pup":
                        Usuario(r, usuarios.Find(u => u[Columna("Id_Usuario")] == Texto(0)));
                        return r;
                    case "datosusuario_x_sesion_pup":
                        sesiones.TryGetValue(Numero(0), out string[] deSesion);
                        Usuario(r, deSesion);
                        return r;
                    case "cambiaclave_pup":
                        string[] cambia = usuarios.Find(u => u[Columna("Id_Usuario")] == Texto(0));
                        if (cambia != null) cambia[Columna("Clave")] = Texto(2);
                        break;
                    case "cnxsesion_pup":
                        if (Texto(0).Trim().Equals("F", StringComparison.OrdinalIgnoreCase)) sesiones.Remove(Numero(3));
                        break;
                }
            }

            // Every other call: its name and the values it received, in order, with their types.
            r.Agregar("Procedimiento", Valor.Texto(nombre));
            // A name not matched above gets this echo row here, whereas SQL Server fails a call to
            // a stored procedure that does not exist.
            for (int i = 0; i < p.Count; i++)
                r.Agregar("Param" + (i + 1), p[i]);
            return r;
        }

        int Columna(string nombre) => Array.FindIndex(columnas, c => c.Equals(nombre, StringComparison.OrdinalIgnoreCase));

        string[] Buscar(string usuario, string clave) =>
            usuarios.Find(u => u[Columna("Usuario")].Equals(usuario.Trim(), StringComparison.OrdinalIgnoreCase) && u[Columna("Clave")] == clave);

        /// <summary>Whole numbers are answered as int, anything else as nvarchar.</summary>
        Valor DelArchivo(string[] u, string columna)
        {
            int i = Columna(columna);
            string s = i < 0 ? "" : u[i];
            return int.TryParse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out int n) ? Valor.Int(n) : Valor.Texto(s);
        }

        /// <summary>All the user's columns but Clave; no row when the user is null.</summary>
        void Usuario(Resultado r, string[] u)
        {
            foreach (string c in columnas)
                if (!c.Equals("Clave", StringComparison.OrdinalIgnoreCase))
                    r.Agregar(c, u == null ? Valor.Texto("") : DelArchivo(u, c));
            r.SinFilas = u == null;
        }
    }
}
