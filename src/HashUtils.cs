/*
 * Computes SHA-1 digests in two output forms: lowercase hex from raw bytes or from a string
 * narrowed to one byte per character, and Base64 from a Base64 salt placed before a UTF-16
 * password.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace Velletec.Library.Utils2
{
    public class HashUtils
    {
        public static string SHA1(string code)
        {
            // Each char is cast to byte and keeps only its low 8 bits, so only characters up to
            // U+00FF map one to one; a null code throws on Length.
            byte[] codeBytes = new byte[code.Length];
            for (int index = 0; index < code.Length; index++)
                codeBytes[index] = (byte)code[index];

            return HashUtils.SHA1(codeBytes);
        }

        /// <summary>
        /// Algorytm szyfrujący do obliczania skrótu dla numeru karty i PIN-u.
        /// </summary>
        /// <param name="data">Blok kodu (numer karty + PIN) do zaszyfrowania.</param>
        /// <returns>Wartość szesnastkowa zabezpieczająca dany blok kodu.</returns>
        public static string SHA1(byte[] data)
        {
            byte[] hash;
            StringBuilder output = new StringBuilder();
            using (SHA1 algorithm = new SHA1CryptoServiceProvider())
            {
                hash = algorithm.ComputeHash(data);
            }

            // Each of the 20 digest bytes becomes two lowercase hex digits, giving a 40-character
            // string; the byte 0x0A becomes "0a".
            for (int i = 0; i < hash.Length; i++)
            {
                output.Append(string.Format("{0:x2}", hash[i]));
            }

            return output.ToString();
        }

        public static string HashPasswordSHA1(string Salt, string Password)
        {
            byte[] passwordBytes = System.Text.Encoding.Unicode.GetBytes(Password); //kodujemy hasło w getBytes
            // Salt must be valid Base64, otherwise FromBase64String throws FormatException before
            // any hashing.
            byte[] saltBytes = System.Convert.FromBase64String(Salt);
            byte[] saltedPassword = new byte[passwordBytes.Length + saltBytes.Length]; //tablica bajtów
            byte[] hashBytes = null;

            System.Buffer.BlockCopy(saltBytes, 0, saltedPassword, 0, saltBytes.Length); //łączymy sól z zakodowanym hasłem
            System.Buffer.BlockCopy(passwordBytes, 0, saltedPassword, saltBytes.Length, passwordBytes.Length);

            using (System.Security.Cryptography.HashAlgorithm hashAlgorithm = System.Security.Cryptography.HashAlgorithm.Create("SHA1"))
            {
                hashBytes = hashAlgorithm.ComputeHash(saltedPassword);
            }

            // The 20-byte digest encodes to a 28-character Base64 string.
            return System.Convert.ToBase64String(hashBytes);
        }
    }
}
