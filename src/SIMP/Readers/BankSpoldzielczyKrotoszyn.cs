/*
 * Reads a bank statement in an MT942 Multicash-style layout, building a fresh Excerpt from each
 * record that one multi-line pattern finds in the full text. A record runs from a :20:STARTDISP
 * line through :25:, :13: and :61: to a :86: block of numbered <nn subfields, and each accepted
 * record yields one ExcerptPosition. The first record also fills the Excerpt header. Text that
 * matches nothing leaves an Excerpt with no positions and no error lines, and no exception is
 * raised.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Velletec.Library.Utils2.SIMP.Readers
{
    /// <summary>
    /// Czytnik wyciągów bankowych z banku spółdzielczego w Krotoszynie.
    /// </summary>
    [Obsolete("Nieaktualny, użyć AssecoMT940")]
    public class BankSpoldzielczyKrotoszyn : AbstractReader
    {
        /// <summary>
        /// Metoda używana do wczytyania informacji z pliku wyciągu.
        /// </summary>
        /// <param name="excerptFilePath">Ścieżka do plików wyciągu.</param>
        public override void Initialize(string excerptFilePath)
        {
            // The path is validated before Excerpt is replaced, so a bad argument leaves the
            // earlier result untouched.
            if (string.IsNullOrEmpty(excerptFilePath))
            {
                throw new ArgumentNullException("excerptFilePath");
            }

            // Each call discards the previous Excerpt and fills a new one.
            Excerpt = new Excerpt();

            using (var fileStream = new FileStream(excerptFilePath, FileMode.Open, FileAccess.Read))
            {
                // Encoding.Default decodes the bytes, so the file's code page must agree with it
                // for accented characters to read correctly.
                using (var reader = new StreamReader(fileStream, Encoding.Default))
                {
                    string excerptText = reader.ReadToEnd();
                    // IgnorePatternWhitespace drops the Environment.NewLine pieces, so record
                    // parts are separated only where \s appears: one whitespace character, or one
                    // or more after the :61: amount. :13: holds a ten-digit timestamp, and :61:
                    // holds a six-digit booking date, a four-digit entry date, C or D, and the
                    // amount. After :86: an optional three-digit code and an optional <00 subfield
                    // may appear. Subfields <10, <20, <27, <61 and <63 must be present, and the
                    // others are optional.
                    MatchCollection matchCollection = Regex.Matches(excerptText, ":20:STARTDISP\\s" + Environment.NewLine +
                                                                         ":25:\\w{2}(?<GeneralAccountNumber>[\\d\\w]{26})\\s" + Environment.NewLine +
                                                                         ":13:(?<CreationDate>\\d{10})\\s" + Environment.NewLine +
                                                                         ":61:(?<DateOfRecognition>\\d{6})(?<DateOfDebiting>\\d{4})(?<Type>C|D)(?<Amount>\\d{1,15}(,\\d{2})?)\\s+" + Environment.NewLine +
                                                                         ":86:(\\d{3}\\s)?" + Environment.NewLine +
                                                                         "(<00\\w{0,27}\\s)?" + Environment.NewLine +
                                                                         "<10(?<ReferenceNumber>\\d{1,10})\\s" + Environment.NewLine +
                                                                         "<20(?<Title_1>.{1,35})\\s" + Environment.NewLine +
                                                                         "(<21(?<Title_2>.{0,35})\\s)?" + Environment.NewLine +
                                                                         "(<22(?<Title_3>.{0,35})\\s)?" + Environment.NewLine +
                                                                         "(<23(?<Title_4>.{0,35})\\s)?" + Environment.NewLine +
                                                                         "(<24(?<Title_5>.{0,35})\\s)?" + Environment.NewLine +
                                                                         "(<25(?<Title_6>.{0,35})\\s)?" + Environment.NewLine +
                                                                         "(<26(?<Title_7>.{0,35})\\s)?" + Environment.NewLine +
                                                                         "<27(?<ContributerName_1>.{1,50})\\s" + Environment.NewLine +
                                                                         "(<28(?<ContributerName_2>.{0,50})\\s)?" + Environment.NewLine +
                                                                         "(<29(?<ContributerName_3>.{0,50})\\s)?" + Environment.NewLine +
                                                                         "(<30.{0,10}\\s)?" + Environment.NewLine +
                                                                         "(<31.{0,24}\\s)?" + Environment.NewLine +
                                                                         "(<32.{0,27}\\s)?" + Environment.NewLine +
                                                                         "(<33.{0,27}\\s)?" + Environment.NewLine +
                                                                         "(<38(?<ContributerAccountNumber>.{0,34})\\s)?" + Environment.NewLine +
                                                                         "(<60(?<ContributerName_4>.{0,50})\\s)?" + Environment.NewLine +
                                                                         "<61(?<AccountNumber>.{1,35})\\s" + Environment.NewLine +
                                                                         "<63.{1,35}\\s" + Environment.NewLine +
                                                                         "(<65.{0,35}\\s)?", RegexOptions.IgnorePatternWhitespace);
                    // Incremented for each record before its type is checked, so it marks whether
                    // the header has already been taken.
                    int count = 0;
                    foreach (Match match in matchCollection)
                    {
                        if (!match.Success)
                        {
                            Excerpt.LinesWithErrors.Add("1");
                            continue;
                        }

                        // Only the first record sets the header. The account is the 26 characters
                        // after the two skipped ones on :25:, and the :13: stamp is read as
                        // yyMMddHHmm, so 2212301415 is 30 December 2022 at 14:15.
                        if (count++ == 0)
                        {
                            Excerpt.Header.GeneralAccountNumber = match.Groups["GeneralAccountNumber"].Success ? match.Groups["GeneralAccountNumber"].Value : null;
                            Excerpt.Header.CreationDate = match.Groups["CreationDate"].Success ? (DateTime?)DateTime.ParseExact(match.Groups["CreationDate"].Value, "yyMMddHHmm", CultureInfo.InvariantCulture) : null;
                        }

                        string stype = match.Groups["Type"].Success ? match.Groups["Type"].Value : null;
                        Types type;
                        // C is a credit and D a charge. Any other value adds "1" to
                        // LinesWithErrors and moves to the next record.
                        switch (stype)
                        {
                            case "C":
                                type = Types.Credit;
                                break;
                            case "D":
                                type = Types.Charge;
                                break;
                            default:
                                Excerpt.LinesWithErrors.Add("1");
                                continue;
                        }

                        // The pattern always captures a booking date, so this value is set for
                        // each match and is dereferenced when the debit date is built.
                        DateTime? dateOfRecognition = match.Groups["DateOfRecognition"].Success ? (DateTime?)DateTime.ParseExact(match.Groups["DateOfRecognition"].Value, "yyMMdd", CultureInfo.InvariantCulture) : null;

                        // The entry date is MMdd without a year; it takes the booking year, or the
                        // next year when the booking month is 12 and the entry month is 01. For
                        // example, booking 221230 with entry 0103 gives 20230103.
                        // Convert.ToDecimal reads the amount with the current culture. Missing
                        // optional subfields give null names and titles, while a present but empty
                        // one gives an empty string.
                        ExcerptPosition excerptPosition = new ExcerptPosition(type)
                        {
                            AccountNumber = match.Groups["AccountNumber"].Success ? match.Groups["AccountNumber"].Value : null,
                            Amount = match.Groups["Amount"].Success ? (decimal?)Convert.ToDecimal(match.Groups["Amount"].Value) : null,
                            DateOfRecognition = dateOfRecognition,
                            ReferenceNumber = null,
                            ContributerAccountNumber = match.Groups["ContributerAccountNumber"].Success ? match.Groups["ContributerAccountNumber"].Value : null,
                            ContributerName_1 = match.Groups["ContributerName_1"].Success ? match.Groups["ContributerName_1"].Value : null,
                            ContributerName_2 = match.Groups["ContributerName_2"].Success ? match.Groups["ContributerName_2"].Value : null,
                            ContributerName_3 = match.Groups["ContributerName_3"].Success ? match.Groups["ContributerName_3"].Value : null,
                            ContributerName_4 = match.Groups["ContributerName_4"].Success ? match.Groups["ContributerName_4"].Value : null,
                            Title_1 = match.Groups["Title_1"].Success ? match.Groups["Title_1"].Value : null,
                            Title_2 = match.Groups["Title_2"].Success ? match.Groups["Title_2"].Value : null,
                            Title_3 = match.Groups["Title_3"].Success ? match.Groups["Title_3"].Value : null,
                            Title_4 = match.Groups["Title_4"].Success ? match.Groups["Title_4"].Value : null,
                            DateOfDebiting = match.Groups["DateOfDebiting"].Success ? (DateTime?)DateTime.ParseExact(
                                string.Format("{0}{1}", dateOfRecognition.Value.Month == 12 && match.Groups["DateOfDebiting"].Value.StartsWith("01") ? dateOfRecognition.Value.Year + 1 : dateOfRecognition.Value.Year, match.Groups["DateOfDebiting"].Value), "yyyyMMdd", CultureInfo.InvariantCulture) : null
                        };

                        // One position per accepted record, in text order. No check after the loop
                        // turns an empty result into an exception.
                        Excerpt.Positions.Add(excerptPosition);
                    }
                }
            }
        }
    }
}
