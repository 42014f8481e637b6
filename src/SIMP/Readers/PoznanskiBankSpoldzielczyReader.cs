/*
 * Reads a pipe-delimited excerpt with no header line. Each matching line becomes one credit, and
 * any other line goes to LinesWithErrors. Once every line has been read, the first position
 * supplies the header account number and creation date.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Velletec.Library.Utils2.SIMP.Readers
{
    /// <summary>
    /// Reader for Poznanski Bank Spóldzielczy file format.
    /// </summary>
    public class PoznanskiBankSpoldzielczyReader : AbstractReader
    {
        #region AbstractReader implementation

        public override void Initialize(string excerptFilePath)
        {
            if (String.IsNullOrEmpty(excerptFilePath))
            {
                throw new ArgumentNullException("excerptFilePath");
            }

            this.Excerpt = new Excerpt();
            
			using (System.IO.FileStream fileStream = new System.IO.FileStream(excerptFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
			{
				// The file is decoded with code page 28592.
				using (System.IO.StreamReader reader = new System.IO.StreamReader(fileStream, Encoding.GetEncoding(28592)))
				{
					Match m = null;

					String positionLine = null;
					while ((positionLine = reader.ReadLine()) != null)
					{
						// The reference number may be preceded by spaces and must be all digits.
						// Every line must end with a pipe. Because the name field is greedy, any
						// extra pipes fall into ContributerName, and the title keeps only the text
						// between the last two pipes.
						m = Regex.Match(positionLine, @"^(?<Date>\d{2,4}-\d{2}-\d{2})\|\s*(?<ReferenceNumber>\d+)\|(?<AccountNumber>\d{26})\|(?<Amount>\d+(.\d{2})?)\|(?<ContributerName>.*)\|(?<Title>.*)\|$");
						if (m.Success)
						{
                            // Convert.ToDateTime uses the current culture, and the one date fills
                            // both DateOfRecognition and DateOfDebiting.
                            DateTime? date = m.Groups["Date"].Success ? Convert.ToDateTime(m.Groups["Date"].Value) : (DateTime?)null;
							// Unlike the other readers, the amount is taken as written in złoty,
							// with no division: "12.50" gives 12.50. The dot becomes a comma for
							// Convert.ToDecimal, which reads it as a decimal separator only under
							// a comma culture. The single name and title go into part 1, and the
							// other parts stay null.
							ExcerptPosition excerptPosition = new ExcerptPosition(Types.Credit) {
							    AccountNumber = m.Groups["AccountNumber"].Success ? m.Groups["AccountNumber"].Value : null,
							    Amount = m.Groups["Amount"].Success ? Convert.ToDecimal(m.Groups["Amount"].Value.Replace('.', ',')) : (Decimal?)null,
							    DateOfRecognition = date,
							    ReferenceNumber = m.Groups["ReferenceNumber"].Success ? m.Groups["ReferenceNumber"].Value : null,
							    ContributerAccountNumber = null,
							    ContributerName_1 = m.Groups["ContributerName"].Success ? m.Groups["ContributerName"].Value : null,
							    ContributerName_2 = null,
							    ContributerName_3 = null,
							    ContributerName_4 = null,
							    Title_1 = m.Groups["Title"].Success ? m.Groups["Title"].Value : null,
							    Title_2 = null,
							    Title_3 = null,
							    Title_4 = null,
							    DateOfDebiting = date
						    };

							this.Excerpt.Positions.Add(excerptPosition);
						}
						else
						{
							this.Excerpt.LinesWithErrors.Add(positionLine);
						}
					}

                    // The header is filled only when at least one line matched.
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
