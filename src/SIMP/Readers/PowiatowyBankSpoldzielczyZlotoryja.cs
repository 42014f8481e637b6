/*
 * Reads a headerless excerpt in which every accepted line is a credit with the code 110. The first
 * dated field on the line is ignored. The date used comes from the last quoted field, after a
 * 26-digit account and a pipe. Lines that fail the pattern go to LinesWithErrors. Once all lines
 * are read, the header account number and date are copied from the first position.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Velletec.Library.Utils2.SIMP.Readers
{
    /// <summary>
    /// Reader for Powiatowy Bank Spoldzielczy w Zlotoryj file format.
    /// </summary>
    public class PowiatowyBankSpoldzielczyZlotoryja : AbstractReader
    {
        #region AbstractReader implementation

        /// <summary>
        /// Initializes the specified file path.
        /// </summary>
        /// <param name="excerptFilePath">The excerpt file path.</param>
        public override void Initialize(string excerptFilePath)
        {
            // An empty path is rejected the same way as a null one.
            if (String.IsNullOrEmpty(excerptFilePath))
            {
                throw new ArgumentNullException("excerptFilePath");
            }

            this.Excerpt = new Excerpt();

            using (FileStream fileStream = new FileStream(excerptFilePath, FileMode.Open, FileAccess.Read))
            {
                // The file is decoded with the platform default encoding.
                using (StreamReader reader = new StreamReader(fileStream, Encoding.Default))
                {
                    String line = null;
                    while ((line = reader.ReadLine()) != null)
                    {
                        // The pattern is anchored only at the start, so anything after the final
                        // quote is accepted. Each of the optional date fields may be either 0 or
                        // eight digits. Names and titles are split on pipes into four parts of at
                        // most 35 characters each. The second block of four pipe-separated parts,
                        // and the digits in the third-to-last quoted field, are matched but not
                        // stored.
                        Match m = Regex.Match(line, @"^(?<Type>110),\d{8},(?<Amount>\d{1,15}),(0|\d{8}),(0|\d{8}),""(?<ContributerAccountNumber>\d{26})?"",""(?<AccountNumber>\d{26})"",""(?<ContributerName_1>.{0,35})\|(?<ContributerName_2>.{0,35})\|(?<ContributerName_3>.{0,35})\|(?<ContributerName_4>.{0,35})"","".{0,35}\|.{0,35}\|.{0,35}\|.{0,35}"",(0|\d{8}),(0|\d{8}),""(?<Title_1>.{0,35})\|(?<Title_2>.{0,35})\|(?<Title_3>.{0,35})\|(?<Title_4>.{0,35})"","""","""",""\d+"",""\d{26}\|(?<Date>\d{8})""");
                        if (m.Success)
                        {
                            String type = m.Groups["Type"].Success ? m.Groups["Type"].Value : null;
                            
                            if (type != null)
                            {
                                Types positionType;
                                switch (type)
                                {
                                    case "110":
                                        positionType = Types.Credit;
                                        break;
                                    default:
                                        this.Excerpt.LinesWithErrors.Add(line);
                                        continue;
                                }

                                // The eight digits are parsed as yyyyMMdd with the invariant
                                // culture. For example, a value of 8 digits in year, month, day
                                // order becomes one DateTime, which is used for both the
                                // recognition and the debit date.
                                DateTime? date = m.Groups["Date"].Success ? (DateTime?)DateTime.ParseExact(m.Groups["Date"].Value, "yyyyMMdd", CultureInfo.InvariantCulture) : null;
                                // No reference number exists in this format, so ReferenceNumber is
                                // always null. The amount is in grosze: "2550" gives 25.50. The
                                // contributor account is null when its quotes are empty.
                                ExcerptPosition excerptPosition = new ExcerptPosition(positionType)
                                {
                                    AccountNumber = m.Groups["AccountNumber"].Success ? m.Groups["AccountNumber"].Value : null,
                                    Amount = m.Groups["Amount"].Success ? (Convert.ToDecimal(m.Groups["Amount"].Value) / 100) : (Decimal?)null,
                                    DateOfRecognition = date,
                                    ReferenceNumber = null,
                                    ContributerAccountNumber = m.Groups["ContributerAccountNumber"].Success ? m.Groups["ContributerAccountNumber"].Value : null,
                                    ContributerName_1 = m.Groups["ContributerName_1"].Success ? m.Groups["ContributerName_1"].Value : null,
                                    ContributerName_2 = m.Groups["ContributerName_2"].Success ? m.Groups["ContributerName_2"].Value : null,
                                    ContributerName_3 = m.Groups["ContributerName_3"].Success ? m.Groups["ContributerName_3"].Value : null,
                                    ContributerName_4 = m.Groups["ContributerName_4"].Success ? m.Groups["ContributerName_4"].Value : null,
                                    Title_1 = m.Groups["Title_1"].Success ? m.Groups["Title_1"].Value : null,
                                    Title_2 = m.Groups["Title_2"].Success ? m.Groups["Title_2"].Value : null,
                                    Title_3 = m.Groups["Title_3"].Success ? m.Groups["Title_3"].Value : null,
                                    Title_4 = m.Groups["Title_4"].Success ? m.Groups["Title_4"].Value : null,
                                    DateOfDebiting = date
                                };

                                this.Excerpt.Positions.Add(excerptPosition);
                            }
                        }
                        else
                        {
                            this.Excerpt.LinesWithErrors.Add(line);
                        }
                    }

                   // The header comes from the first matched line only. When the file has no
                   // matching line, the header stays at its defaults.
                   if (this.Excerpt.Positions.Count > 0)
                   {
                       this.Excerpt.Header.GeneralAccountNumber = this.Excerpt.Positions[0].AccountNumber;
                       this.Excerpt.Header.CreationDate = this.Excerpt.Positions[0].DateOfDebiting;
                   }
                }
            }
        }
        #endregion
    }
} 
