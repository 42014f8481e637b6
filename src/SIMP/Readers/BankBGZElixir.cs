/*
 * Parses a comma-separated Elixir-style statement into an Excerpt, one transaction per line.
 * Initialize replaces Excerpt on every call and reads the file to the end. Each line that fits the
 * record pattern becomes a Credit ExcerptPosition, and every other line, except those starting
 * with 999, goes into LinesWithErrors. After reading, the header is copied from the first
 * position, so Excerpt should be read only after Initialize returns.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Velletec.Library.Utils2.SIMP.Readers
{
    /// <summary>
    /// Klasa służy do odczytu pliku w formacie Elixir dla BGŻ.
    /// </summary>
    public class BankBGZElixir : AbstractReader
    {
        /// <inheritdoc />
        public override void Initialize(string excerptFilePath)
        {
            // Both null and empty paths throw ArgumentNullException; a missing file throws from
            // the FileStream constructor instead.
            if (string.IsNullOrEmpty(excerptFilePath))
            {
                throw new ArgumentNullException("excerptFilePath");
            }

            this.Excerpt = new Excerpt();

            using (FileStream fileStream = new FileStream(excerptFilePath, FileMode.Open, FileAccess.Read))
            {
                using (StreamReader reader = new StreamReader(fileStream, Encoding.Default))
                {
                    string line;

                    while ((line = reader.ReadLine()) != null)
                    {
                        // Such lines are neither parsed nor recorded as errors.
                        if (!line.StartsWith("999")) //zdaje się, że jest to koniec pliku
                        {
                            // Fields in order: type 110, an 8-digit date, the amount in
                            // hundredths, two 8-digit fields that are ignored, a quoted optional
                            // 26-digit contributor account, a quoted 26-digit account, a quoted
                            // name of up to four pipe-separated parts, any quoted text, two
                            // optional fields of 8 digits or 0, a quoted title of up to four
                            // parts, then fixed quoted fields of which several must be empty. The
                            // pattern is anchored only at the start, so trailing text is allowed.
                            string regex = @"^(?<Type>110),(?<Date>\d{8}),(?<Amount>\d{1,15}),\d{8},\d{8},""(?<ContributerAccountNumber>\d{26})?"",""(?<AccountNumber>\d{26})"",""(?<ContributerName_1>[^\|]*)(\|(?<ContributerName_2>[^\|]*)(\|(?<ContributerName_3>[^\|]*)(\|(?<ContributerName_4>[^\|]*))?)?)?"","".*"",(\d{8}|0)?,(\d{8}|0)?,""(?<Title_1>[^\|]*)(\|(?<Title_2>[^\|]*)(\|(?<Title_3>[^\|]*)(\|(?<Title_4>[^\|]*))?)?)?"","""","""","".*"","".*"","""",""""";
                            Match match = Regex.Match(line, regex);

                            if (match.Success)
                            {
                                string type = match.Groups["Type"].Success ? match.Groups["Type"].Value : null;
                                if (type != null)
                                {
                                    Types positionType;
                                    switch (type)
                                    {
                                        // Only type 110 is accepted; any other value goes to
                                        // LinesWithErrors, and continue moves on to the next line.
                                        case "110":
                                            positionType = Types.Credit;
                                            break;
                                        default:
                                            this.Excerpt.LinesWithErrors.Add(line);
                                            continue;
                                    }
                                    // An 8-digit value that is not a real date throws
                                    // FormatException and aborts Initialize, leaving Excerpt
                                    // partly filled.
                                    DateTime? dateOfDebiting = match.Groups["Date"].Success ? DateTime.ParseExact(match.Groups["Date"].Value, "yyyyMMdd", CultureInfo.InvariantCulture) : (DateTime?)null;
                                    // Amount is the integer divided by 100, so 12345 gives 123.45.
                                    // The single date feeds both date fields, and ReferenceNumber
                                    // stays null because the format carries none.
                                    ExcerptPosition position = new ExcerptPosition(positionType)
                                    {
                                        AccountNumber = match.Groups["AccountNumber"].Success ? match.Groups["AccountNumber"].Value : null,
                                        Amount = match.Groups["Amount"].Success ? Convert.ToDecimal(match.Groups["Amount"].Value) / 100 : (decimal?)null,
                                        DateOfRecognition = dateOfDebiting,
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
                                        DateOfDebiting = dateOfDebiting,
                                    };

                                    this.Excerpt.Positions.Add(position);
                                }
                            }
                            else
                            {
                                this.Excerpt.LinesWithErrors.Add(line);
                            }
                        }
                    }

                    // With no positions the header keeps a null account and a null date.
                    if (this.Excerpt.Positions.Count > 0)
                    {
                        this.Excerpt.Header.GeneralAccountNumber = this.Excerpt.Positions[0].AccountNumber;
                        this.Excerpt.Header.CreationDate = this.Excerpt.Positions[0].DateOfDebiting;
                    }
                }
            }
        }
    }
}
