/*
 * Static text helpers for web output: escaping five XML/HTML special characters and undoing it,
 * replacing Polish diacritics, filtering to a fixed character set, and reading a birth date from a
 * PESEL number. Every method returns an empty string for null input.
 */
using System;

namespace Velletec.Library.Utils2
{
   public static class WebUtility
   {
      public static string ReplaceSpecialCharacters(string input)
      {
         if(input == null)
         {
            return "";
         }
         string ret = input;

         // & is escaped first, because escaping it later would turn the & of already produced
         // entities such as &lt; into &amp;lt;.
         ret = ret.Replace("&", "&amp;");
         ret = ret.Replace("<", "&lt;");
         ret = ret.Replace(">", "&gt;");
         ret = ret.Replace("\"", "&quot;");
         ret = ret.Replace("'", "&apos;");
         
         return ret;
      }

      // wrapper dla obsługi obiektów NULL
      public static string ReplaceSpecialCharacters(object input)
      {
         if (input == null)
         {
            return "";
         }
         return ReplaceSpecialCharacters(input.ToString());
      }

      public static string UnReplaceSpecialCharacters(string input)
      {
         if (input == null)
         {
            return "";
         }
         string ret = input;

         ret = ret.Replace("&apos;", "'");
         ret = ret.Replace("&quot;", "\"");
         ret = ret.Replace("&gt;", ">");
         ret = ret.Replace("&lt;", "<");
         // &amp; is decoded last, so "&amp;lt;" becomes "&lt;" and not "<", mirroring the escape
         // order.
         ret = ret.Replace("&amp;", "&");
         
         return ret;
      }

      /// <summary>
      /// Only these nine letters in each case are mapped; any other accented character passes
      /// through unchanged.
      /// </summary>
      public static string ReplacePolishCharacters(string input)
      {
         if (input == null)
         {
            return "";
         }
         string ret = input;

         ret = ret.Replace("ą", "a");
         ret = ret.Replace("ż", "z");
         ret = ret.Replace("ź", "z");
         ret = ret.Replace("ś", "s");
         ret = ret.Replace("ę", "e");
         ret = ret.Replace("ć", "c");
         ret = ret.Replace("ń", "n");
         ret = ret.Replace("ó", "o");
         ret = ret.Replace("ł", "l");

         ret = ret.Replace("Ą", "A");
         ret = ret.Replace("Ż", "Z");
         ret = ret.Replace("Ź", "Z");
         ret = ret.Replace("Ś", "S");
         ret = ret.Replace("Ę", "E");
         ret = ret.Replace("Ć", "C");
         ret = ret.Replace("Ń", "N");
         ret = ret.Replace("Ó", "O");
         ret = ret.Replace("Ł", "L");

         return ret;
      }

      public static string RemoveNonAlphanumericCharacters(string input)
      {
         if (input == null)
         {
            return "";
         }

         string ret = input;
         string allowedChars = " abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ+-.0123456789";
         for (int i = 0; i < ret.Length; i++)
         {
            if (!allowedChars.Contains(ret[i].ToString()))
            {
               // Replace marks every occurrence of the disallowed character at once while keeping
               // the length and indexes unchanged. The asterisks, including any that were already
               // in the input, are removed afterwards, so "a/b*c" becomes "abc".
               ret = ret.Replace(ret[i].ToString(), "*");
            }
         }
         ret = ret.Replace("*", "");
         return ret;
      }

      /// <summary>
      /// Needs at least six characters. The third digit encodes the century in pairs (0–1 gives 19,
      /// 2–3 gives 20, 4–5 gives 21, 6–7 gives 22, 8–9 gives 18), and its parity is the tens digit
      /// of the month; a non-digit adds no century.
      /// </summary>
      public static string GetBirthDateFromPESEL(string PESEL)
      {
         if (PESEL == null)
         {
            return "";
         }

         string ret;
         switch (PESEL[2])
         {
            case '0':
               ret = "19";
               break;
            case '1':
               ret = "19";
               break;
            case '2':
               ret = "20";
               break;
            case '3':
               ret = "20";
               break;
            case '4':
               ret = "21";
               break;
            case '5':
               ret = "21";
               break;
            case '6':
               ret = "22";
               break;
            case '7':
               ret = "22";
               break;
            case '8':
               ret = "18";
               break;
            case '9':
               ret = "18";
               break;
            default:
               ret = ""; break;
         }
         // Convert.ToInt32 of a char gives its character code, and '0' is 48, so the parity
         // matches the digit. Input starting 022708 gives "20" + "02" + "-" + 0 + "7" + "-" + "08"
         // = "2002-07-08".
         ret += PESEL[0].ToString() + PESEL[1] + "-" + Convert.ToInt32(PESEL[2]) % 2 + PESEL[3] + "-" + PESEL[4] + PESEL[5];
         return ret;
      }
   }
}
