// Stand-in for SQL Server (used because SQL Server can't be installed here): a small TCP server
// on 127.0.0.1 that speaks just the part of TDS 7.4 that Mono's System.Data.SqlClient uses for
// clsStoredProcedure: PRELOGIN without encryption, LOGIN7 with one login, and RPC calls to stored
// procedures, whose answers come from Procedimientos.cs. Nothing is stored on disk.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStub
{
    static class Program
    {
        static int Main(string[] args)
        {
            int port = 0;
            string login = null, password = null;
            for (int i = 0; i < args.Length; i += 2)
            {
                string valor = i + 1 < args.Length ? args[i + 1] : null;
                switch (valor == null ? "" : args[i])
                {
                    case "--port": port = int.Parse(valor); break;
                    case "--login": login = valor; break;
                    case "--password": password = valor; break;
                    default: login = null; i = args.Length; break;
                }
            }
            if (port <= 0 || login == null || password == null)
            {
                Console.Error.WriteLine("usage: SqlServer --port <n> --login <login> --password <password>");
                return 2;
            }

            var procedimientos = new Procedimientos(Path.Combine(AppContext.BaseDirectory, "usuarios.txt"));
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("listening on 127.0.0.1:" + port);
            Console.Out.Flush();
            while (true)
            {
                TcpClient cliente = listener.AcceptTcpClient();
                var conexion = new Conexion(cliente, login, password, procedimientos);
                new Thread(conexion.Atender) { IsBackground = true }.Start();
            }
        }
    }

    /// <summary>One client connection: reads TDS messages and answers them in turn.</summary>
    class Conexion
    {
        const byte Lote = 0x01, Rpc = 0x03, Respuesta = 0x04, Atencion = 0x06, Login7 = 0x10, Prelogin = 0x12;

        readonly TcpClient cliente;
        readonly NetworkStream red;
        readonly string login, password;
        readonly Procedimientos procedimientos;
        int tamanoPaquete = 4096;

        public Conexion(TcpClient cliente, string login, string password, Procedimientos procedimientos)
        {
            this.cliente = cliente;
            red = cliente.GetStream();
            this.login = login;
            this.password = password;
            this.procedimientos = procedimientos;
        }

        public void Atender()
        {
            using (cliente)
            {
                try
                {
                    while (LeerMensaje(out byte tipo, out byte estado, out byte[] datos))
                    {
                        if ((estado & 0x02) != 0) continue; // IGNORE: the client gave up sending this one
                        switch (tipo)
                        {
                            case Prelogin: Enviar(RespuestaPrelogin()); break;
                            case Login7: if (!IniciarSesion(datos)) return; break;
                            case Rpc: Enviar(EjecutarRpc(datos, (estado & 0x18) != 0, false)); break;
                            case Lote: Enviar(EjecutarRpc(datos, (estado & 0x18) != 0, true)); break;
                            case Atencion: Enviar(Done(new Buf(), 0xFD, 0x0020, 0, 0)); break;
                            default: return;
                        }
                    }
                }
                catch (IOException) { }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            }
        }

        /// <summary>Reads one message, joining its packets until the one with the EOM status bit; the
        /// status bits of all its packets are ORed (RESETCONNECTION comes on the first, IGNORE on the last).</summary>
        bool LeerMensaje(out byte tipo, out byte estado, out byte[] datos)
        {
            tipo = estado = 0;
            datos = null;
            var mensaje = new MemoryStream();
            byte[] cabecera = new byte[8];
            bool primero = true;
            while (true)
            {
                int leidos = red.ReadAtLeast(cabecera, 8, throwOnEndOfStream: false);
                if (leidos < 8) return false;
                if (primero) { tipo = cabecera[0]; primero = false; }
                estado |= cabecera[1];
                int largo = (cabecera[2] << 8) | cabecera[3];
                byte[] cuerpo = new byte[Math.Max(0, largo - 8)];
                red.ReadExactly(cuerpo);
                mensaje.Write(cuerpo);
                if ((cabecera[1] & 0x01) != 0) break;
            }
            datos = mensaje.ToArray();
            return true;
        }

        /// <summary>Sends a reply message (packet type 0x04), split into packets of the agreed size.</summary>
        void Enviar(Buf respuesta)
        {
            byte[] datos = respuesta.ToArray();
            int porPaquete = tamanoPaquete - 8, pos = 0;
            byte numero = 1;
            do
            {
                int n = Math.Min(porPaquete, datos.Length - pos);
                bool ultimo = pos + n == datos.Length;
                byte[] paquete = new byte[n + 8];
                paquete[0] = Respuesta;
                paquete[1] = (byte)(ultimo ? 0x01 : 0x00);
                paquete[2] = (byte)((n + 8) >> 8);
                paquete[3] = (byte)(n + 8);
                paquete[5] = 0x33; // SPID 51
                paquete[6] = numero++;
                Array.Copy(datos, pos, paquete, 8, n);
                red.Write(paquete);
                pos += n;
            } while (pos < datos.Length);
        }

        static Buf RespuestaPrelogin()
        {
            // Option table: VERSION (6 bytes) and ENCRYPTION (1 byte) = ENCRYPT_NOT_SUP, then the data.
            var b = new Buf();
            b.U8(0x00); b.U16BE(11); b.U16BE(6);
            b.U8(0x01); b.U16BE(17); b.U16BE(1);
            b.U8(0xFF);
            b.Bytes(new byte[] { 16, 0, 0x07, 0xD0, 0, 0 }); // 16.0.2000
            b.U8(0x02);
            return b;
        }

        bool IniciarSesion(byte[] d)
        {
            string Texto(int pos) => Encoding.Unicode.GetString(d, BitConverter.ToUInt16(d, pos), BitConverter.ToUInt16(d, pos + 2) * 2);
            int pedido = BitConverter.ToInt32(d, 8);
            string usuario = Texto(40);
            string baseDatos = Texto(68);
            // The password travels with each byte's nibbles swapped and then XORed with 0xA5.
            byte[] clave = new byte[BitConverter.ToUInt16(d, 46) * 2];
            for (int i = 0; i < clave.Length; i++)
            {
                int x = d[BitConverter.ToUInt16(d, 44) + i] ^ 0xA5;
                clave[i] = (byte)(((x << 4) | (x >> 4)) & 0xFF);
            }

            var b = new Buf();
            // Only the one login given on the command line is accepted here, while SQL Server
            // checks the request against any of its own logins.
            if (usuario != login || Encoding.Unicode.GetString(clave) != password)
            {
                Console.WriteLine("login failed for " + usuario);
                Error(b, 18456, 14, "Login failed for user '" + usuario + "'.");
                Enviar(Done(b, 0xFD, 0x0002, 0, 0));
                return false;
            }

            // Any requested database is accepted and reported back here, while SQL Server refuses
            // the login when that database does not exist or cannot be opened by the login.
            if (baseDatos.Length == 0) baseDatos = "master";
            int nuevo = pedido >= 512 && pedido <= 32767 ? pedido : 4096;
            b.Sized(0xE3, () => { b.U8(1); b.BVarchar(baseDatos); b.BVarchar("master"); });
            b.Sized(0xE3, () => { b.U8(7); b.U8(5); b.Bytes(Buf.Collation); b.U8(0); });
            b.Sized(0xE3, () => { b.U8(4); b.BVarchar(nuevo.ToString()); b.BVarchar(tamanoPaquete.ToString()); });
            b.Sized(0xAD, () =>
            {
                b.U8(1);
                b.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 }); // TDS 7.4
                b.BVarchar("Microsoft SQL Server");
                b.Bytes(new byte[] { 16, 0, 0x07, 0xD0 });
            });
            Enviar(Done(b, 0xFD, 0, 0, 0));
            tamanoPaquete = nuevo;
            return true;
        }

        /// <summary>Answers a stored procedure call: an RPC (by name, or through sp_executesql with the
        /// text "exec name @p0, @p1, ..." and the values), or an SQL batch "exec name" with no values.</summary>
        Buf EjecutarRpc(byte[] d, bool reinicio, bool lote)
        {
            var b = new Buf();
            if (reinicio) b.Sized(0xE3, () => { b.U8(18); b.U8(0); b.U8(0); }); // reset connection ack
            string nombre = "?";
            try
            {
                var r = new Lector(d);
                r.Pos = (int)r.U32(); // skip ALL_HEADERS (its length counts itself)
                var parametros = new System.Collections.Generic.List<Valor>();
                if (lote)
                    nombre = Llamada(r.Texto((d.Length - r.Pos) / 2));
                else
                {
                    int largo = r.U16();
                    nombre = largo == 0xFFFF ? "ProcID " + r.U16() : r.Texto(largo);
                    r.U16(); // option flags
                    while (r.Pos < d.Length && d[r.Pos] != 0x80 && d[r.Pos] != 0xFF && d[r.Pos] != 0xFE)
                        parametros.Add(r.Parametro());
                    if (nombre == "ProcID 10" || nombre.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
                    {
                        nombre = Llamada((string)parametros[0].V);
                        parametros.RemoveRange(0, Math.Min(2, parametros.Count)); // the text and the declarations
                    }
                }
                Resultado res = procedimientos.Ejecutar(nombre.Trim(), parametros);
                b.Columnas(res.Nombres, res.Valores);
                if (!res.SinFilas) b.Fila(res.Valores);
                Done(b, 0xFF, 0x0010, 0xC1, res.SinFilas ? 0 : 1);
                // The status is always 0 here, while SQL Server returns the value given by the
                // procedure's RETURN statement.
                b.U8(0x79); b.U32(0); // RETURNSTATUS 0
                return Done(b, 0xFE, 0, 0xE0, 0);
            }
            catch (Exception e) when (e is NotSupportedException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.WriteLine(nombre + " ERROR " + e.Message);
                Error(b, 50000, 16, "SqlServer stub: " + e.Message);
                return Done(b, 0xFE, 0x0002, 0xE0, 0);
            }
        }

        /// <summary>The procedure's name in "exec name ...".</summary>
        static string Llamada(string texto)
        {
            string[] partes = texto.Trim().Split((char[])null, 3, StringSplitOptions.RemoveEmptyEntries);
            // A batch must be exec followed by a name, and anything after the name is dropped
            // here, while SQL Server runs any Transact-SQL batch and passes the listed arguments.
            if (partes.Length < 2 || !partes[0].StartsWith("exec", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException("only \"exec <procedure>\" is understood: " + texto);
            return partes[1];
        }

        static void Error(Buf b, int numero, byte clase, string mensaje)
        {
            b.Sized(0xAA, () =>
            {
                b.U32((uint)numero); b.U8(1); b.U8(clase);
                b.U16((ushort)mensaje.Length); b.Bytes(Encoding.Unicode.GetBytes(mensaje));
                b.BVarchar("localhost"); b.BVarchar(""); b.U32(1);
            });
        }

        static Buf Done(Buf b, byte token, ushort estado, ushort comando, long filas)
        {
            b.U8(token); b.U16(estado); b.U16(comando); b.U64((ulong)filas);
            return b;
        }
    }
}
