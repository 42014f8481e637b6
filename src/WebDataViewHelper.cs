/*
 * Helpers for data-bound web views: wrapping one value in a list, formatting byte counts for
 * display, and appending a query parameter to a URL.
 */
using System;
using System.Collections.Generic;

namespace Velletec.Library.Utils2
{
   public static class WebDataViewHelper
   {
      public static List<T> ToList<T>(T singleElement)
      {
         List<T> ret = new List<T>();
         if (singleElement != null)
         {
            ret.Add(singleElement);
         }
         return ret;
      }

      /// <summary>
      /// A value that is null or not a T gives an empty list instead of an exception.
      /// </summary>
      public static List<T> ToList<T>(object singleElement) where T : class
      {
         T singleElementT = singleElement as T;
         List<T> ret = new List<T>();
         if (singleElementT != null)
         {
            ret.Add(singleElementT);
         }

         return ret;
      }


      /// <summary>
      /// The decimal is truncated, not rounded, and the separator is always a comma: 1536 gives
      /// "1,5 KB" and 1048575 gives "1023,9 KB". Negative counts fall into the bytes branch.
      /// </summary>
      public static string FileSize(int byteCount)
      {
         if (byteCount < 1024)
         {
            return byteCount.ToString() + " B";
         }
         else if (byteCount < 1048576)
         {
            int szer = byteCount / 1024;
            return szer.ToString() + "," + ((byteCount % 1024) * 10 / 1024).ToString() + " KB";
         }
         else
         {
            int szer = byteCount / 1048576;
            return szer.ToString() + "," + ((byteCount % 1048576) * 10 / 1048576).ToString() + " MB";
         }
      }

      /// <summary>
      /// The name and value are appended as given, without URL encoding; an existing ? makes &amp;
      /// the separator.
      /// </summary>
      public static string AddParamToUrl(string url, string paramName, string paramValue)
      {
         if (url.Contains("?"))
         {
            return url + "&" + paramName + "=" + paramValue;
         }
         else
         {
            return url + "?" + paramName + "=" + paramValue;
         }
      }
   }
}
