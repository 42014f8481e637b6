/*
 * Reads an MT940-style statement into a fresh Excerpt in two passes. The whole text is loaded and
 * one pattern finds each message, from its {1: header through the closing -}. A second pattern is
 * then run inside each message to pull out the :61:/:86: transaction pairs. The header date and
 * general account number come from the first message, and each message's :25: account number is
 * set on every position parsed from it. Text with content but no matching message records an error
 * and throws; an empty or whitespace-only file leaves an Excerpt with no positions.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Velletec.Library.Utils2.SIMP.Readers
{
    /// <summary>
    /// Implementacja przeczytania plików MT940 Asseco
    /// </summary>
    public class AssecoMT940Reader : AbstractReader
    {
        /// <summary>
        /// Metoda odczytująca zawartość pliku MT940
        /// </summary>
        /// <param name="excerptFilePath">Ścieżka do pliku</param>
        public override void Initialize(string excerptFilePath)
        {
            // A null or empty path is rejected before Excerpt is replaced, so the previous Excerpt
            // stays in place when this throws.
            if (string.IsNullOrEmpty(excerptFilePath))
            {
                throw new ArgumentNullException("excerptFilePath");
            }

            // Each call starts a new Excerpt. If a later step throws, this partial Excerpt stays
            // assigned, including any error line added before the throw.
            Excerpt = new Excerpt();

            using (var fileStream = new FileStream(excerptFilePath, FileMode.Open, FileAccess.Read))
            {
                using (var reader = new StreamReader(fileStream, Encoding.Default))
                {
                    string content = reader.ReadToEnd();

                    string regex_HeaderRow = "\\{1:F01.{1,22}}"; //naglowek
                    string regex_OOP = "\\{2:O940.{10,42}N}";   // OOP 
                    // The :20: line gives a six-digit yyMMdd date and, after the slash, the
                    // general account number. The :25: line gives 26 to 32 digits and whitespace,
                    // taken lazily so that the shortest run followed by a line break is used.
                    string regex_MainHeader = "\\{4:[\\r\\n]+"  //naglowek
                        + ":20:(?<CreationDate>\\d{6})/(?<GeneralAccountNumber>.*?)[\\r\\n]+"   // data wyciagu/nr rachunku
                        + ":25:(?<AccountNumber>[\\d\\s]{26,32}?)[\\r\\n]+";  //nr rachunku
                    // Lazily consumes the body up to the first whitespace followed by -}, so each
                    // match ends at the nearest terminator and consecutive messages become
                    // separate matches.
                    string regex_Content = "[\\s\\S]*?\\s";   // tresc
                    string regex_Footer = "-}";
                    string regex = regex_HeaderRow + regex_OOP + regex_MainHeader + regex_Content + regex_Footer;

                    MatchCollection mainMatchCollection = Regex.Matches(content, regex, RegexOptions.IgnorePatternWhitespace);

                    // Only non-blank input with zero matching messages is an error; the message is
                    // added to LinesWithErrors before the exception leaves the method.
                    if (mainMatchCollection.Count == 0 && content.Trim().Length > 0)
                    {
                        Excerpt.LinesWithErrors.Add("Nie odnaleziono linii pasujących do tego formatu");
                        throw new Exception("Nie odnaleziono linii pasujących do tego formatu");
                    }

                    foreach (Match mainMatch in mainMatchCollection)
                    {
                        // The header is filled only while empty, so when there are several
                        // messages the first one's date and general account number are kept.
                        if (!Excerpt.Header.CreationDate.HasValue)
                        {
                            // The date group is required by the message pattern, so every match
                            // parses here: 230415 becomes 15 April 2023, while an impossible date
                            // such as 231315 throws FormatException.
                            Excerpt.Header.CreationDate = mainMatch.Groups["CreationDate"].Success ? (DateTime?)DateTime.ParseExact(mainMatch.Groups["CreationDate"].Value, "yyMMdd", CultureInfo.InvariantCulture) : null;
                        }
                        if (Excerpt.Header.GeneralAccountNumber == null)
                        {
                            Excerpt.Header.GeneralAccountNumber = mainMatch.Groups["GeneralAccountNumber"].Success ? mainMatch.Groups["GeneralAccountNumber"].Value : null;
                        }

                        // Only spaces are removed, so "12 3456" becomes "123456". The same value
                        // is used on every position from this message.
                        string accountNumber = mainMatch.Groups["AccountNumber"].Success ? mainMatch.Groups["AccountNumber"].Value.Replace(" ", "") : null;

                        // Under IgnorePatternWhitespace the literal line breaks and indentation of
                        // this string are ignored. Real line breaks in the data must therefore be
                        // matched by the [\r\n]+ tokens, and the spacing before // by \s{10}. Up
                        // to six :86: lines are taken, each only while it holds no colon.
                        string transactionsPattern = 
                              @"
:61:(?<DateOfRecognition>\d{6})(?<Type>C|D)(?<Amount>\d{1,15}(,\d{2})?)FMSCNONREF\s{10}//(?<ReferenceNumber>\d{1,4})[\r\n]+
((?<Title>.{1,35}?)[\r\n]+)?
:86:((?<Description1>[^:]*?)[\r\n]+)?
((?<Description2>[^:]*?)[\r\n]+)?
((?<Description3>[^:]*?)[\r\n]+)?
((?<Description4>[^:]*?)[\r\n]+)?
((?<Description5>[^:]*?)[\r\n]+)?
((?<Description6>[^:]*?)[\r\n]+)?
";
                            

                        // Transactions are searched only within this message's text, so positions
                        // from different messages never share an account number by accident.
                        MatchCollection matchCollection = Regex.Matches(mainMatch.Value, transactionsPattern, RegexOptions.IgnorePatternWhitespace);
                        foreach (Match match in matchCollection)
                        {                            
                            // The pattern allows only C or D, so any value other than C here is D
                            // and maps to Charge.
                            Types type = match.Groups["Type"].Value == "C" ? Types.Credit : Types.Charge;
                            DateTime? dateOfRecognition = match.Groups["DateOfRecognition"].Success ? (DateTime?)DateTime.ParseExact(match.Groups["DateOfRecognition"].Value, "yyMMdd", CultureInfo.InvariantCulture) : null;
                            // The description lines are captured without their line breaks and
                            // joined with no separator, so words at line edges end up adjacent.
                            string description = match.Groups["Description1"].Success ? match.Groups["Description1"].Value : null; 
                            if (match.Groups["Description2"].Success)
                            {
                                description = description + match.Groups["Description2"].Value;
                            }
                            if (match.Groups["Description3"].Success)
                            {
                                description = description + match.Groups["Description3"].Value;
                            }
                            if (match.Groups["Description4"].Success)
                            {
                                description = description + match.Groups["Description4"].Value;
                            }
                            if (match.Groups["Description5"].Success)
                            {
                                description = description + match.Groups["Description5"].Value;
                            }
                            if (match.Groups["Description6"].Success)
                            {
                                description = description + match.Groups["Description6"].Value;
                            }
                            // Padding to 300 characters stops the fixed Substring slices below
                            // from throwing on short text; anything past 300 characters is not
                            // kept. For example, a 180-character description gives name 1 the
                            // first 150 characters, name 2 the remaining 30, and empty strings for
                            // names 3 and 4.
                            description = (description ?? string.Empty).PadRight(300);
                            // Convert.ToDecimal uses the current culture's number format for
                            // amounts such as 123,45. The booking date is reused as the debit
                            // date.
                            ExcerptPosition excerptPosition = new ExcerptPosition(type)
                            {
                                AccountNumber = accountNumber,
                                Amount = match.Groups["Amount"].Success ? (decimal?)Convert.ToDecimal(match.Groups["Amount"].Value) : null,
                                DateOfRecognition = dateOfRecognition,
                                DateOfDebiting = dateOfRecognition,
                                ReferenceNumber = null,
                                Title_1 = match.Groups["Title"].Success ? match.Groups["Title"].Value : null,
                                ContributerName_1 = description.Substring(0, 150).Trim(),
                                ContributerName_2 = description.Substring(150, 50).Trim(),
                                ContributerName_3 = description.Substring(200, 50).Trim(),
                                ContributerName_4 = description.Substring(250, 50).Trim()
                            };

                            Excerpt.Positions.Add(excerptPosition);
                        }
                    }
                }
            }
        }
    }
}
