/*
 * Parses a tagged text statement in which each transaction is a block starting with :20:STARTDISP,
 * and also builds IBAN check digits. Initialize reads the whole file into one string and runs a
 * multi-line pattern over it. Each match becomes one ExcerptPosition, and the first match also
 * fills the header. Text that fits no block is skipped without being recorded.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Text;

namespace Velletec.Library.Utils2.SIMP.Readers
{
    /// <summary>
    /// Klasa służy do odczytu pliku w formacie SPÓDZ. KORONOWO/BANK SPANGIELDCZY.
    /// </summary>
    public class BankSpoldzielczyKoronowo : AbstractReader
    {
        /// <inheritdoc />
        public override void Initialize(string excerptFilePath)
        {
            if (string.IsNullOrEmpty(excerptFilePath))
            {
                throw new ArgumentNullException("excerptFilePath");
            }

            this.Excerpt = new Excerpt();

            using (FileStream fileStream = new FileStream(excerptFilePath, FileMode.Open, FileAccess.Read))
            {
                using (StreamReader reader = new StreamReader(fileStream, Encoding.Default))
                {
                    // With IgnorePatternWhitespace the literal line breaks in this pattern are
                    // ignored, and each \s matches the separator that ends a tag line. The :25:
                    // value skips two characters before a 26-character account, and :13: is
                    // yyMMddHHmm. :61: holds a yyMMdd recognition date, an MMdd debit date, C or D
                    // and an amount with optional comma decimals. Tags <21 to <23, <28, <29 and
                    // <60 are optional.
                    string regex = @":20:STARTDISP\s
:25:\w{2}(?<GeneralAccountNumber>[\d\w]{26})\s
:13:(?<CreationDate>\d{10})\s
:61:(?<DateOfRecognition>\d{6})(?<DateOfDebiting>\d{4})(?<Type>C|D)(?<Amount>\d{1,15}(,\d{2})?)\s+
:86:(\d{3}\s)?
(<00.{0,27}\s)?
<10(?<ReferenceNumber>\d{1,10})\s
<20(?<Title_1>.{1,35})\s
(<21(?<Title_2>.{0,35})\s)?
(<22(?<Title_3>.{0,35})\s)?
(<23(?<Title_4>.{0,35})\s)?
<27(?<ContributerName_1>[^:<]{1,50})\s
(<28(?<ContributerName_2>[^:<]{0,50})\s)?
(<29(?<ContributerName_3>[^:<]{0,50})\s)?
(<60(?<ContributerName_4>[^:<]{0,50})\s)?
<61(?<AccountNumber>[^:<]{1,35})\s
<63REF[^:<]{1,35}\s
";

                    string excerpt = reader.ReadToEnd();

                    MatchCollection matches = Regex.Matches(excerpt, regex, RegexOptions.IgnorePatternWhitespace);

                    int counter = 0;

                    foreach (Match match in matches)
                    {
                        if (match.Success)
                        {
                            // Only the first block sets the header; later blocks do not change it.
                            if (counter++ == 0)
                            {
                                this.Excerpt.Header.GeneralAccountNumber = match.Groups["GeneralAccountNumber"].Success ? match.Groups["GeneralAccountNumber"].Value : null;
                                this.Excerpt.Header.CreationDate = match.Groups["CreationDate"].Success ? DateTime.ParseExact(match.Groups["CreationDate"].Value, "yyMMddHHmm", CultureInfo.InvariantCulture) : (DateTime?)null;
                            }

                            string type = match.Groups["Type"].Success ? match.Groups["Type"].Value : null;
                            Types positionType;
                            switch (type)
                            {
                                case "C":
                                    positionType = Types.Credit;
                                    break;
                                case "D":
                                    positionType = Types.Charge;
                                    break;
                                default:
                                    this.Excerpt.LinesWithErrors.Add("1");
                                    continue;
                            }
                            // The pattern requires the recognition date, so dateOfRecognition has
                            // a value when the debit date is built below.
                            DateTime? dateOfRecognition = match.Groups["DateOfRecognition"].Success ? DateTime.ParseExact(match.Groups["DateOfRecognition"].Value, "yyMMdd", CultureInfo.InvariantCulture) : (DateTime?)null;
                            // The debit date carries no year, so it takes the recognition year,
                            // plus one when recognition falls in month 12 and the debit starts
                            // with 01. A recognition in December with debit 0103 gives 3 January
                            // of the next year. Amount is converted with the current culture, so a
                            // comma is read as the decimal separator only under cultures that use
                            // it.
                            ExcerptPosition position = new ExcerptPosition(positionType)
                            {
                                AccountNumber = match.Groups["AccountNumber"].Success ? match.Groups["AccountNumber"].Value : null,
                                Amount = match.Groups["Amount"].Success ? Convert.ToDecimal(match.Groups["Amount"].Value) : (decimal?)null,
                                DateOfRecognition = dateOfRecognition,
                                ReferenceNumber = null,
                                ContributerName_1 = match.Groups["ContributerName_1"].Success ? match.Groups["ContributerName_1"].Value : null,
                                ContributerName_2 = match.Groups["ContributerName_2"].Success ? match.Groups["ContributerName_2"].Value : null,
                                ContributerName_3 = match.Groups["ContributerName_3"].Success ? match.Groups["ContributerName_3"].Value : null,
                                ContributerName_4 = match.Groups["ContributerName_4"].Success ? match.Groups["ContributerName_4"].Value : null,
                                Title_1 = match.Groups["Title_1"].Success ? match.Groups["Title_1"].Value : null,
                                Title_2 = match.Groups["Title_2"].Success ? match.Groups["Title_2"].Value : null,
                                Title_3 = match.Groups["Title_3"].Success ? match.Groups["Title_3"].Value : null,
                                Title_4 = match.Groups["Title_4"].Success ? match.Groups["Title_4"].Value : null,
                                DateOfDebiting = match.Groups["DateOfDebiting"].Success ? DateTime.ParseExact(string.Format("{0}{1}", dateOfRecognition.Value.Month == 12 && match.Groups["DateOfDebiting"].Value.StartsWith("01") ? dateOfRecognition.Value.Year + 1 : dateOfRecognition.Value.Year, match.Groups["DateOfDebiting"].Value), "yyyyMMdd", CultureInfo.InvariantCulture) : (DateTime?)null,
                            };

                            this.Excerpt.Positions.Add(position);
                        }
                        else
                        {
                            this.Excerpt.LinesWithErrors.Add("1");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns two check digits followed by the 24-digit account, without the country letters.
        /// countryCode needs at least two characters, and bban must not be empty.
        /// </summary>
        public static string GenerateIBAN(string countryCode, string bban)
        {
            if (string.IsNullOrEmpty(bban))
            {
                throw new ArgumentException("Nie podano numeru rachunku.");
            }

            // Spaces are removed first, so account numbers grouped into blocks are accepted.
            bban = bban.Replace(" ", null);

            if (!Regex.IsMatch(bban, @"^\d{24}$"))
            {
                throw new ArgumentException("Podany numer rachunku jest nieprawidłowy.");
            }

            // The check input is the account, then each country letter as a number, then 00; for
            // PL this appends 25, 21 and 00.
            string modBase = string.Format("{0}{1}{2}00", bban, GetSymbolValue(countryCode[0]), GetSymbolValue(countryCode[1]));
            int mod = 0;
            foreach(char digit in modBase)
            {
                // Taking the remainder digit by digit keeps mod below 97, so the 30-digit number
                // never has to fit in an int.
                mod = (10 * mod + int.Parse(digit.ToString())) % 97;
            }
            // mod is 0 to 96 here, so the check value is 2 to 98; {0:00} pads it, so 5 becomes 05.
            mod = 98 - mod;
            return string.Format("{0:00}{1}", mod, bban);
        }

        private static string GetSymbolValue(char symbol)
        {
            // Uppercase letters map to 10 through 35, since A is code 65; P gives 25.
            return Convert.ToString(Convert.ToInt32(symbol) - 55);
        }
    }
}
