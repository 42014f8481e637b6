/*
 * Parses a SIMP credit statement file line by line into Excerpt. The first line supplies the
 * collective account number and the statement date. Each following line up to </SIMP> either
 * becomes a credit position or, if it fails the position pattern, is kept in LinesWithErrors. Each
 * call to Initialize replaces Excerpt with a new one, so results from an earlier file do not carry
 * over.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Velletec.Library.Utils2.SIMP.Readers
{
   public class RejonowyBankSpoldzielczyWBychawie : AbstractReader
   {
      public override void Initialize(string excerptFilePath)
      {
         // Weryfikacja parametrów wejściowych
         if (string.IsNullOrEmpty(excerptFilePath))
         {
            throw new ArgumentNullException("excerptFilePath");
         }



         // Odczytywanie wiersza po wierszu
         this.Excerpt = new Excerpt();

         using (FileStream fs = new FileStream(excerptFilePath, FileMode.Open, FileAccess.Read))
         {
            // Bytes are decoded with code page 28592, so non-ASCII letters in names and titles
            // come out right only if the file uses that code page.
            using (StreamReader sr = new StreamReader(fs, Encoding.GetEncoding(28592)))
            {
               // Wiersz początkowy
               string line = sr.ReadLine();
               // The header must be exactly <SIMP>, 26 digits, a comma and a hyphenated date with
               // a 2–4 digit year. If it does not match, Header stays as created and the line is
               // not recorded as an error. An empty file gives a null line, which is matched as an
               // empty string.
               Match startLineMatch = Regex.Match(line ?? "", @"^<SIMP>(?<OgolneNRB>\d{26}),(?<DataWyciagu>\d{2,4}-\d{2}-\d{2})$");
               if (startLineMatch.Success)
               {
                  // Only the first 24 of the 26 digits are stored as the general account number.
                  this.Excerpt.Header.GeneralAccountNumber = startLineMatch.Groups["OgolneNRB"].Success ? startLineMatch.Groups["OgolneNRB"].Value.Substring(0, 24) : null;
                  this.Excerpt.Header.CreationDate = startLineMatch.Groups["DataWyciagu"].Success ? (DateTime?)Convert.ToDateTime(startLineMatch.Groups["DataWyciagu"].Value) : null;
               }

               // Reading stops at a line starting with </SIMP> or at the end of the file, so
               // anything after the closing tag is ignored.
               while ((line = sr.ReadLine()) != null)
               {
                  // Wiersz końcowy
                  if (line.StartsWith("</SIMP>"))
                  {
                     break;
                  }


                  // Pozycja
                  Match match = Regex.Match(line, @"^(?<AccountNumber>\d{26}),
(?<Amount>\d+),
C,
[A-Z]{3},
(?<DateOfRecognition>(\d{2,4}-\d{2}-\d{2})?),
[A-Z]{3},
(?<ReferenceNumber>.{0,35}),
,
""(?<ContributerAccountNumber>\d{0,34})?"",
""(?<ContributerName_1>.{0,35})"",
""(?<ContributerName_2>.{0,35})"",
""(?<ContributerName_3>.{0,35})"",
""(?<ContributerName_4>.{0,35})"",
""(?<Title_1>.{0,35})"",
""(?<Title_2>.{0,35})"",
""(?<Title_3>.{0,35})"",
""(?<Title_4>.{0,35})"",
.$", RegexOptions.IgnorePatternWhitespace);
                  // The pattern uses IgnorePatternWhitespace, so its line breaks are dropped and
                  // it matches one comma-separated line. The fields are: a 26-digit account, an
                  // amount in digits, the literal C, a three-letter code, an optional date,
                  // another three-letter code, a reference of up to 35 characters and an empty
                  // field. Quoted fields follow for the contributor account (up to 34 digits),
                  // four name lines and four title lines of up to 35 characters each, and then one
                  // final character.
                  if (match.Success)
                  {
                     // An empty date field still matches the group, with an empty string, so the
                     // Value check is what turns it into null instead of a conversion error.
                     DateTime? dateOfRecognition = match.Groups["DateOfRecognition"].Success && match.Groups["DateOfRecognition"].Value != "" ? (DateTime?)Convert.ToDateTime(match.Groups["DateOfRecognition"].Value) : null;

                     // Every parsed position is typed Credit because the pattern's third field
                     // accepts only the literal C.
                     ExcerptPosition position = new ExcerptPosition(Types.Credit);

                     position.AccountNumber = match.Groups["AccountNumber"].Success ? match.Groups["AccountNumber"].Value : null;
                     // The amount is an integer count of hundredths: "12345" becomes 123.45.
                     position.Amount = match.Groups["Amount"].Success ? (decimal?)Convert.ToDecimal(match.Groups["Amount"].Value) / 100 : null;
                     position.DateOfRecognition = dateOfRecognition;
                     position.ReferenceNumber = match.Groups["ReferenceNumber"].Success ? match.Groups["ReferenceNumber"].Value : null;
                     position.ContributerAccountNumber = match.Groups["ContributerAccountNumber"].Success ? match.Groups["ContributerAccountNumber"].Value : null;
                     position.ContributerName_1 = match.Groups["ContributerName_1"].Success ? match.Groups["ContributerName_1"].Value : null;
                     position.ContributerName_2 = match.Groups["ContributerName_2"].Success ? match.Groups["ContributerName_2"].Value : null;
                     position.ContributerName_3 = match.Groups["ContributerName_3"].Success ? match.Groups["ContributerName_3"].Value : null;
                     position.ContributerName_4 = match.Groups["ContributerName_4"].Success ? match.Groups["ContributerName_4"].Value : null;
                     position.Title_1 = match.Groups["Title_1"].Success ? match.Groups["Title_1"].Value : null;
                     position.Title_2 = match.Groups["Title_2"].Success ? match.Groups["Title_2"].Value : null;
                     position.Title_3 = match.Groups["Title_3"].Success ? match.Groups["Title_3"].Value : null;
                     position.Title_4 = match.Groups["Title_4"].Success ? match.Groups["Title_4"].Value : null;
                     // The line carries only one date, so the debiting date is set to the same
                     // value as the recognition date.
                     position.DateOfDebiting = dateOfRecognition;

                     this.Excerpt.Positions.Add(position);
                  }
                  else
                  {
                     // Unmatched lines are kept verbatim and do not stop parsing.
                     this.Excerpt.LinesWithErrors.Add(line);
                  }
               }
            }
         }
      }
   }
}
