/*
 * Parses a pipe-separated statement with a K header line, transaction lines and an S trailer into
 * an Excerpt. Initialize replaces Excerpt and checks the header line. It then turns every line
 * before the first S line into a Credit position or an error line. Finally it checks the trailer
 * and fills the header from the first position.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Velletec.Library.Utils2.SIMP.Readers
{
    /// <summary>
    /// Klasa służy do odczytu pliku w formacie BZWBK (STANDARD HB).
    /// </summary>
    public class BankBZWBK : AbstractReader
    {
        /// <inheritdoc />
        public override void Initialize(string excerptFilePath)
        {
            // Only null is rejected here; an empty path fails in the FileStream constructor.
            if (excerptFilePath == null)
            {
                throw new ArgumentNullException("excerptFilePath");
            }

            this.Excerpt = new Excerpt();

            using (FileStream fileStream = new FileStream(excerptFilePath, FileMode.Open, FileAccess.Read))
            {
                using (StreamReader reader = new StreamReader(fileStream, Encoding.ASCII))
                {
                    string line = reader.ReadLine();

                    // An empty file yields null, which is tested as "" so the match fails; a bad
                    // or missing header throws before any position is read.
                    Match match = Regex.Match(line ?? "", @"^K\|\d{8}\d{8}\|\d{1,8}\|\d+\.\d{2}\|\d{1,6}$");

                    if (!match.Success)
                    {
                        throw new Exception("Błędny nagłówek pliku");
                    }

                    while ((line = reader.ReadLine())!=null)
                    {
                        // The first line starting with S ends the data section and stays in line
                        // for the trailer check.
                        if (line.StartsWith("S"))
                        {
                            break;
                        }

                        // Fields: a reference of 1 to 16 digits, a ddMMyyyy date, an amount with a
                        // dot and two decimals, the name, a 26-digit contributor account, a
                        // 26-digit account and the title; name and title cannot contain pipes.
                        string regex = @"^(?<ReferenceNumber>\d{1,16})\|(?<Date>\d{8})\|(?<Amount>\d+\.\d{2})\|(?<ContributerName>[^\|]*)\|(?<ContributerAccountNumber>\d{26})\|(?<AccountNumber>\d{26})\|(?<Title>[^\|]*)$";
                        match = Regex.Match(line, regex);

                        if (match.Success)
                        {
                            DateTime? date = match.Groups["Date"].Success ? DateTime.ParseExact(match.Groups["Date"].Value, "ddMMyyyy", CultureInfo.InvariantCulture) : (DateTime?)null;
                            // Amount is parsed with the invariant culture and not scaled, so
                            // 150.00 stays 150.00. Every position is Credit, and the one date
                            // fills both date fields.
                            ExcerptPosition position = new ExcerptPosition(Types.Credit)
                            {
                                AccountNumber = match.Groups["AccountNumber"].Success ? match.Groups["AccountNumber"].Value : null,
                                Amount = match.Groups["Amount"].Success ? Convert.ToDecimal(match.Groups["Amount"].Value, CultureInfo.InvariantCulture) : (decimal?)null,
                                DateOfRecognition = date,
                                ReferenceNumber = match.Groups["ReferenceNumber"].Success ? match.Groups["ReferenceNumber"].Value : null,
                                ContributerAccountNumber = match.Groups["ContributerAccountNumber"].Success ? match.Groups["ContributerAccountNumber"].Value : null,
                                ContributerName_1 = match.Groups["ContributerName"].Success ? match.Groups["ContributerName"].Value : null,
                                ContributerName_2 = null,
                                ContributerName_3 = null,
                                ContributerName_4 = null,
                                Title_1 = match.Groups["Title"].Success ? match.Groups["Title"].Value : null,
                                Title_2 = null,
                                Title_3 = null,
                                Title_4 = null,
                                DateOfDebiting = date,
                            };

                            this.Excerpt.Positions.Add(position);
                        }
                        else
                        {
                            this.Excerpt.LinesWithErrors.Add(line);
                        }
                    }

                    // If the loop ended at end of file, line is null and the check fails, so a
                    // file without an S trailer throws after Excerpt already holds its positions.
                    match = Regex.Match(line ?? "", @"^S\|\d{1,15}$");
                    if (!match.Success)
                    {
                        throw new Exception("Błędny nagłówek pliku");
                    }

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
