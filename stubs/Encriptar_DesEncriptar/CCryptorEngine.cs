// Stand-in for the maker's own Encriptar_DesEncriptar library, which is not served: a small
// two-way cipher of ours (AES from System.Security.Cryptography, Base64 text) with only the two
// members that the application calls. Its key is kept inside the class.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Encriptar_DesEncriptar
{
    public class CCryptorEngine
    {
        private static readonly byte[] llave = Encoding.ASCII.GetBytes("webapiControl-llave-de-la-traza!");

        public string Encriptar(string texto)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = llave;
                aes.GenerateIV();
                byte[] plano = Encoding.UTF8.GetBytes(texto ?? string.Empty);
                byte[] cifrado = aes.CreateEncryptor().TransformFinalBlock(plano, 0, plano.Length);
                byte[] salida = new byte[aes.IV.Length + cifrado.Length];
                aes.IV.CopyTo(salida, 0);
                cifrado.CopyTo(salida, aes.IV.Length);
                return Convert.ToBase64String(salida);
            }
        }

        public string Desencriptar(string texto)
        {
            byte[] entrada = Convert.FromBase64String(texto);
            using (Aes aes = Aes.Create())
            {
                aes.Key = llave;
                byte[] iv = new byte[16];
                Array.Copy(entrada, iv, 16);
                aes.IV = iv;
                byte[] plano = aes.CreateDecryptor().TransformFinalBlock(entrada, 16, entrada.Length - 16);
                return Encoding.UTF8.GetString(plano);
            }
        }
    }
}
