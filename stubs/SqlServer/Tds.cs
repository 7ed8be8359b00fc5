// Stand-in for SQL Server (used because SQL Server can't be installed here): the TDS value types
// this stand-in understands, how RPC parameters are read and how result columns/rows are written.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SqlServerStub
{
    enum Tipo { Int, Bit, Dec, Flt, Fecha, Texto }

    /// <summary>A typed value (V is null for NULL): long, bool, decimal, double, DateTime or string.</summary>
    class Valor
    {
        public Tipo Tipo;
        public object V;
        public byte Largo = 4;            // INTN size (1, 2, 4 or 8)
        public byte Precision = 18, Escala; // DECIMALN

        public static Valor Int(long v) => new Valor { Tipo = Tipo.Int, V = v };
        public static Valor Texto(string v) => new Valor { Tipo = Tipo.Texto, V = v };

        public override string ToString()
        {
            switch (V)
            {
                case null: return "NULL";
                case string s: return "'" + (s.Length > 4000 ? s.Substring(0, 4000) + "...(" + s.Length + " chars)" : s) + "'";
                case bool x: return x ? "1" : "0";
                case DateTime f: return "'" + f.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "'";
                default: return Convert.ToString(V, CultureInfo.InvariantCulture);
            }
        }
    }

    /// <summary>Reads the body of an RPC request (little-endian).</summary>
    class Lector
    {
        static readonly DateTime Base = new DateTime(1900, 1, 1);
        readonly byte[] d;
        public int Pos;

        public Lector(byte[] datos) { d = datos; }

        public byte U8() => d[Pos++];
        public ushort U16() { Pos += 2; return BitConverter.ToUInt16(d, Pos - 2); }
        public uint U32() { Pos += 4; return BitConverter.ToUInt32(d, Pos - 4); }
        public ulong U64() { Pos += 8; return BitConverter.ToUInt64(d, Pos - 8); }
        public byte[] Bytes(int n) { var r = new byte[n]; Array.Copy(d, Pos, r, 0, n); Pos += n; return r; }
        public string Texto(int caracteres) => Encoding.Unicode.GetString(Bytes(caracteres * 2));

        /// <summary>One parameter: B_VARCHAR name, status flags, TYPE_INFO and value.</summary>
        public Valor Parametro()
        {
            var v = new Valor();
            Texto(U8()); // the name: values are taken by position
            U8(); // status flags (by-ref / default)
            byte tipo = U8();
            int n;
            switch (tipo)
            {
                case 0x26: // INTN
                    v.Tipo = Tipo.Int; v.Largo = U8(); n = U8();
                    if (n == 4) v.V = (long)(int)U32();
                    break;
                case 0x68: // BITN
                    v.Tipo = Tipo.Bit; U8(); n = U8();
                    if (n > 0) v.V = Bytes(n)[0] != 0;
                    break;
                case 0x6A: // DECIMALN
                case 0x6C: // NUMERICN, as SqlClient sends a decimal
                    v.Tipo = Tipo.Dec; U8(); v.Precision = U8(); v.Escala = U8(); n = U8();
                    if (n > 0)
                    {
                        bool positivo = U8() == 1;
                        byte[] m = new byte[16];
                        Array.Copy(Bytes(n - 1), m, n - 1);
                        if (BitConverter.ToInt32(m, 12) != 0) throw new NotSupportedException("decimal too large");
                        v.V = new decimal(BitConverter.ToInt32(m, 0), BitConverter.ToInt32(m, 4), BitConverter.ToInt32(m, 8), !positivo, v.Escala);
                    }
                    break;
                case 0x6D: // FLTN
                    v.Tipo = Tipo.Flt; U8(); n = U8();
                    if (n == 8) v.V = BitConverter.ToDouble(Bytes(8), 0);
                    break;
                case 0x6F: // DATETIMN: days since 1900-01-01 and 1/300 s
                    v.Tipo = Tipo.Fecha; U8(); n = U8();
                    if (n == 8) v.V = Base.AddDays((int)U32()).AddTicks((long)Math.Round(U32() * (10000000m / 300m)));
                    break;
                case 0xE7: // NVARCHAR
                    v.Tipo = Tipo.Texto;
                    int maximo = U16();
                    Bytes(5); // collation
                    byte[] texto;
                    if (maximo == 0xFFFF) texto = Plp();
                    else { n = U16(); texto = n == 0xFFFF ? null : Bytes(n); }
                    if (texto != null) v.V = Encoding.Unicode.GetString(texto);
                    break;
                default:
                    throw new NotSupportedException("TDS type 0x" + tipo.ToString("X2") + " not supported");
            }
            return v;
        }

        /// <summary>PLP value: 8-byte total length (all ones = NULL), then chunks ending with a 0-length one.</summary>
        byte[] Plp()
        {
            if (U64() == ulong.MaxValue) return null;
            var r = new List<byte>();
            for (uint trozo = U32(); trozo != 0; trozo = U32()) r.AddRange(Bytes((int)trozo));
            return r.ToArray();
        }
    }

    /// <summary>Builds a reply (little-endian, except where noted).</summary>
    class Buf
    {
        // SQL_Latin1_General_CP1_CI_AS
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        static readonly DateTime Base = new DateTime(1900, 1, 1);
        readonly List<byte> b = new List<byte>();

        public byte[] ToArray() => b.ToArray();
        public void U8(int v) => b.Add((byte)v);
        public void U16(ushort v) => b.AddRange(BitConverter.GetBytes(v));
        public void U16BE(int v) { b.Add((byte)(v >> 8)); b.Add((byte)v); }
        public void U32(uint v) => b.AddRange(BitConverter.GetBytes(v));
        public void U64(ulong v) => b.AddRange(BitConverter.GetBytes(v));
        public void Bytes(byte[] v) => b.AddRange(v);
        public void BVarchar(string s) { U8(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

        /// <summary>A token followed by a 2-byte length of what body() writes.</summary>
        public void Sized(byte token, Action body)
        {
            U8(token);
            int pos = b.Count;
            U16(0);
            body();
            int largo = b.Count - pos - 2;
            b[pos] = (byte)largo;
            b[pos + 1] = (byte)(largo >> 8);
        }

        /// <summary>COLMETADATA; every column is nullable and strings are nvarchar(max).</summary>
        public void Columnas(IList<string> nombres, IList<Valor> tipos)
        {
            U8(0x81);
            U16((ushort)nombres.Count);
            for (int i = 0; i < nombres.Count; i++)
            {
                Valor t = tipos[i];
                U32(0);       // user type
                U16(0x0001);  // flags: nullable
                switch (t.Tipo)
                {
                    case Tipo.Int: U8(0x26); U8(t.Largo); break;
                    case Tipo.Bit: U8(0x68); U8(1); break;
                    case Tipo.Dec: U8(0x6A); U8(17); U8(t.Precision); U8(t.Escala); break;
                    case Tipo.Flt: U8(0x6D); U8(8); break;
                    case Tipo.Fecha: U8(0x6F); U8(8); break;
                    default: U8(0xE7); U16(0xFFFF); Bytes(Collation); break;
                }
                BVarchar(nombres[i]);
            }
        }

        /// <summary>ROW token with each value in the format its column announced.</summary>
        public void Fila(IList<Valor> valores)
        {
            U8(0xD1);
            foreach (Valor v in valores)
            {
                if (v.V == null)
                {
                    if (v.Tipo == Tipo.Texto) U64(ulong.MaxValue); else U8(0);
                    continue;
                }
                switch (v.Tipo)
                {
                    case Tipo.Int:
                        U8(v.Largo);
                        Bytes(BitConverter.GetBytes((long)v.V)[..v.Largo]);
                        break;
                    case Tipo.Bit: U8(1); U8((bool)v.V ? 1 : 0); break;
                    case Tipo.Dec:
                        // The mantissa must be at the column's scale.
                        decimal x = Math.Round((decimal)v.V, v.Escala);
                        x = decimal.Add(x, new decimal(0, 0, 0, false, v.Escala));
                        int[] bits = decimal.GetBits(x);
                        U8(17); U8(x < 0 ? 0 : 1);
                        U32((uint)bits[0]); U32((uint)bits[1]); U32((uint)bits[2]); U32(0);
                        break;
                    case Tipo.Flt: U8(8); Bytes(BitConverter.GetBytes((double)v.V)); break;
                    case Tipo.Fecha:
                        DateTime f = (DateTime)v.V;
                        U8(8);
                        U32((uint)(f.Date - Base).Days);
                        U32((uint)Math.Round(f.TimeOfDay.Ticks * 300m / 10000000m));
                        break;
                    default:
                        byte[] t = Encoding.Unicode.GetBytes((string)v.V);
                        U64((ulong)t.Length);
                        if (t.Length > 0) { U32((uint)t.Length); Bytes(t); }
                        U32(0);
                        break;
                }
            }
        }
    }
}
