/*
 * Reads a comma-separated statement export line by line. Each line that matches a fixed field
 * layout becomes one ExcerptPosition, and every other line is kept verbatim in LinesWithErrors
 * without throwing. Code 110 becomes a credit and 210 a charge, the amount is read in hundredths,
 * and the contributor name and title are each split on | into up to four parts. After all lines
 * are read, the Excerpt header is copied from the first position, so it stays unset when no line
 * matched.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Velletec.Library.Utils2.SIMP.Readers
{
    public class BankSpoldzielczyWidawa : AbstractReader
    {
        /// <summary>
        /// The path check runs before Excerpt is replaced, so an invalid argument leaves the
        /// previous result intact.
        /// </summary>
        public override void Initialize(string excerptFilePath)
        {
            if (string.IsNullOrEmpty(excerptFilePath))
            {
                throw new ArgumentNullException("excerptFilePath");
            }

            Excerpt = new Excerpt();
            using (var fileStream = new FileStream(excerptFilePath, FileMode.Open, FileAccess.Read))
            {
                using (var reader = new StreamReader(fileStream, Encoding.Default))
                {
                    string line;
                    // Blank lines fail the pattern as well, so they also end up in
                    // LinesWithErrors.
                    while ((line = reader.ReadLine()) != null)
                    {
                        // The fields are positional: type code, an eight-digit field, the amount,
                        // two fields that are 0 or eight digits, a quoted contributor account that
                        // may be empty, a quoted 26-digit own account, a quoted |-separated name,
                        // any quoted field, two more 0-or-eight-digit fields, a quoted |-separated
                        // title, three empty quoted fields, a quoted number, and a quoted
                        // account|yyyyMMdd pair. A name of "A|B" gives name 1 A, name 2 B, and
                        // null for names 3 and 4.
                        Match match = Regex
                            .Match(line,
                                   "^(?<Type>(110)|(210)),\\d{8},(?<Amount>\\d{1,15}),(0|\\d{8}),(0|\\d{8}),\"(?<ContributerAccountNumber>\\d{26})?\",\"(?<AccountNumber>\\d{26})\",\"(?<ContributerName_1>[^\\|]*)(\\|(?<ContributerName_2>[^\\|]*)(\\|(?<ContributerName_3>[^\\|]*)(\\|(?<ContributerName_4>[^\\|]*))?)?)?\",\".*\",(0|\\d{8}),(0|\\d{8}),\"(?<Title_1>[^\\|]*)(\\|(?<Title_2>[^\\|]*)(\\|(?<Title_3>[^\\|]*)(\\|(?<Title_4>[^\\|]*))?)?)?\",\"\",\"\",\"\\d+\",\"\\d{26}\\|(?<Date>\\d{8})\"");
                        if (!match.Success)
                        {
                            Excerpt.LinesWithErrors.Add(line);
                            continue;
                        }

                        string stype = match.Groups["Type"].Success ? match.Groups["Type"].Value : null;
                        Types type;
                        switch (stype)
                        {
                            case "110":
                                type = Types.Credit;
                                break;
                            case "210":
                                type = Types.Charge;
                                break;
                            default:
                                Excerpt.LinesWithErrors.Add(line);
                                continue;
                        }

                        // Taken from the eight digits after the pipe in the last field, so
                        // 20230415 is 15 April 2023. It serves as both the booking and the debit
                        // date.
                        DateTime? dateOfRecognition = match.Groups["Date"].Success ? (DateTime?)DateTime.ParseExact(match.Groups["Date"].Value, "yyyyMMdd", CultureInfo.InvariantCulture) : null;

                        // The amount has no decimal separator in the text, so 12345 becomes 123.45
                        // after dividing by 100.
                        ExcerptPosition excerptPosition = new ExcerptPosition(type)
                        {
                            AccountNumber = match.Groups["AccountNumber"].Success ? match.Groups["AccountNumber"].Value : null,
                            Amount = match.Groups["Amount"].Success ? (decimal?)Convert.ToDecimal(match.Groups["Amount"].Value) / 100 : null,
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
                            DateOfDebiting = dateOfRecognition
                        };

                        Excerpt.Positions.Add(excerptPosition);
                    }

                    // The header takes the first position's account and date; with no accepted
                    // lines it keeps the values of the new Excerpt.
                    if (Excerpt.Positions.Count > 0)
                    {
                        Excerpt.Header.GeneralAccountNumber = Excerpt.Positions[0].AccountNumber;
                        Excerpt.Header.CreationDate = Excerpt.Positions[0].DateOfDebiting;
                    }
                }
            }
        }
    }
}
