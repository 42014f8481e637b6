/*
 * Stateless static helpers for checking, shortening, transforming and generating strings. Random
 * code generation draws each character through a private helper. The MD5 and byte-array helpers
 * cast each char to byte and keep only its low 8 bits, so characters above U+00FF lose
 * information.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Velletec.Library.Utils2
{
   public class StringUtils
   {
      /// <summary>
      /// Any exception from the Guid constructor, such as one for a malformed string, yields false;
      /// null is rejected before any construction is tried.
      /// </summary>
      public static bool IsGuid(string guid)
      {
         bool ret = true;

         if (guid != null)
         {
            try
            {
               new Guid(guid);
            }
            catch
            {
               ret = false;
            }
         }
         else
         {
            ret = false;
         }
         return ret;
      }

      public static string StripNewLines(string text)
      {
         return StripNewLines(text, " ");
      }

      /// <summary>
      /// Each \r and each \n is replaced separately, so "a\r\nb" with the default space becomes "a
      /// b", with two spaces.
      /// </summary>
      public static string StripNewLines(string text, string replaceString)
      {
         StringBuilder sb = new StringBuilder();
         for (int i = 0; i < text.Length; i++)
         {
            if (text[i] != '\r' && text[i] != '\n')
            {
               sb.Append(text[i]);
            }
            else
            {
               sb.Append(replaceString);
            }
         }

         return sb.ToString();
      }

      public static string GetShortName(string name)
      {
         return GetShortName(name, 30);
      }

      /// <summary>
      /// With length 5, "Ala ma kota" is cut to "Ala m", trimmed back to its last space and
      /// suffixed, giving "Ala..". The word-boundary branch can return up to length+1 characters.
      /// Without a space in the first length characters, the cut is length-2 characters plus "..",
      /// exactly length long.
      /// </summary>
      public static string GetShortName(string name, int length)
      {
         string ret = name;

         if (ret.Length > length)
         {
            if (length > 0 && ret.Substring(0, length).LastIndexOf(' ') != -1)
            {
               ret = ret.Substring(0, length);
               ret = ret.Substring(0, ret.LastIndexOf(' ')) + "..";
            }
            else
            {
               // A length of 1, 0 or less leaves no room for text, so only the ".." marker is
               // returned.
               if (length >= 2)
               {
                  ret = ret.Substring(0, length - 2) + "..";
               }
               else
               {
                  ret = "..";
               }
            }
         }

         return ret;
      }

      /// <summary>
      /// The alphabet leaves out I, O, i, o, 0 and 1, giving 24 upper-case letters, 24 lower-case
      /// letters and 8 digits, 56 symbols in all. After the final ToUpper, each letter has two
      /// chances in 56 and each digit has one. A length of 0 or less gives an empty string.
      /// </summary>
      public static string GenerateSafeCode(int length)
      {
         string zrodlo = "";
         string ret = "";

         for (char c = 'A'; c <= 'Z'; c++)
         {
            if (c == 'I' || c == 'O')
            {
               continue;
            }

            zrodlo += c.ToString();
         }

         for (char c = 'a'; c <= 'z'; c++)
         {
            if (c == 'i' || c == 'o')
            {
               continue;
            }

            zrodlo += c.ToString();
         }

         for (char c = '2'; c <= '9'; c++)
         {
            zrodlo += c.ToString();
         }

         for (int i = 1; i <= length; i++)
         {
            ret += GenerateSafeChar(zrodlo, i);
         }

         return ret.ToUpper();
      }

      /// <summary>
      /// Each of the 16 hash bytes is appended as its decimal value, with no padding or separator.
      /// The output is therefore 16 to 48 digits long; for example, bytes 7 and 200 contribute
      /// "7200".
      /// </summary>
      public static string MD5(string code)
      {
         byte[] codeByte = new byte[code.Length];
         int i;

         for (i = 0; i < code.Length; i++)
         {
            codeByte[i] = (byte)code[i];
         }

         System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
         byte[] result = md5.ComputeHash(codeByte);

         string resultString = String.Empty;
         foreach (byte b in result)
         {
            resultString += b.ToString();
         }

         return resultString;
      }

      public static byte[] StringToByteArray(string code)
      {
         byte[] codeByte = new byte[code.Length];

         for (int i = 0; i < code.Length; i++)
         {
            codeByte[i] = (byte)code[i];
         }
         return codeByte;
      }

      /// <summary>
      /// Reads four random bytes as an unsigned 32-bit value and takes it modulo the alphabet
      /// length; for example, 1000 % 56 = 48 selects zrodlo[48], the digit '2'.
      /// </summary>
      private static string GenerateSafeChar(string zrodlo, int i)
      {
         byte[] value = new byte[4];
         using (RNGCryptoServiceProvider csp = new RNGCryptoServiceProvider(zrodlo))
         {
            csp.GetBytes(value);
         }

         return zrodlo[(int)(BitConverter.ToUInt32(value, 0) % (uint)zrodlo.Length)].ToString();
      }
   }
}
