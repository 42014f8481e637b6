/*
 * Finds the highest .NET Framework version installed on the machine. It lists the folders named v*
 * under the Windows directory's Microsoft.NET\Framework path, keeps the names that parse as
 * versions and returns the largest one, or null when none qualify.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Velletec.Library.Utils2
{
   public static class EnvironmentInformation
   {
      public static Version FrameworkInfo()
      {
         string runtimeDirectory = Path.Combine(Environment.GetEnvironmentVariable("windir"), @"Microsoft.NET\Framework");
         string[] runtimeSubDir = Directory.GetDirectories(runtimeDirectory, "v*");
         string version;
         List<Version> versionsTable = new List<Version>();

         // Liczba katalogów równa liczbie wersji Framework
         for (int i = runtimeSubDir.Length - 1; 0 <= i; i--)
         {
            // Wyszukiwanie numeru wersja
            int startIdx = runtimeSubDir[i].LastIndexOf(@"\") + 2;
            // The +2 offset skips both the backslash and the leading 'v', so a folder ending in
            // v4.0.30319 yields "4.0.30319".
            version = runtimeSubDir[i].Substring(startIdx, runtimeSubDir[i].Length - startIdx);

            // Sprawdzanie czy jest prawidłotwym numerem
            if (version.Length > 2 && (char.IsDigit(version[0]) && version[1] == '.' && char.IsDigit(version[2])))
            {
               versionsTable.Add(new Version(version));
            }
         }

         // After sorting, the last element is the highest version, so the reverse order of the
         // loop has no effect on the result.
         versionsTable.Sort();

         if (versionsTable.Count > 0)
         {
            return versionsTable[versionsTable.Count - 1];
         }
         else
         {
            return null;
         }
      }
   }
}
