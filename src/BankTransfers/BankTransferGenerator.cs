/*
 * Turns a list of transfers plus payer details into one bank import file in a chosen format. The
 * constructor prepares all data up front: it copies the transfers into a BankTransferDataSet,
 * gathers payer fields into a Hashtable under fixed keys, and formats dates with each format's
 * pattern. Generate then passes every row, together with the shared hashtable, to a fresh
 * BankTransferGeneratorEngine. It collects per-row failures in Errors, keyed by row index, and
 * writes the file only when every row succeeded. The date pattern, file extension and default
 * encoding are each picked per format by a switch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Velletec.Library.Utils2.BankTransfers.Engine;

namespace Velletec.Library.Utils2.BankTransfers
{
    public class  BankTransferGenerator
    {
        private readonly BankTransferFormat _bankTransferFormat;
        private readonly BankTransferDataSet _bankTransferDataSet;
        /// <summary>
        /// Payer-level values shared by every row; the same instance is handed to each per-row
        /// engine call.
        /// </summary>
        private readonly Hashtable _additionalInfoHashTable;
        /// <summary>
        /// Kept separately so Generate can prepend the header date line for the formats that need
        /// one.
        /// </summary>
        private readonly DateTime? _transferDate;

        /// <summary>
        /// Maps row index to exception message; it is cleared at the start of each Generate call,
        /// so it reflects only the latest run.
        /// </summary>
        private readonly Dictionary<int, string> _errors = new Dictionary<int, string>();

        /// <summary>
        /// Dates are formatted here, so an unsupported format with a dated transfer or a dated
        /// payer throws TransferParamsException from the constructor instead of landing in Errors.
        /// </summary>
        public BankTransferGenerator(IList<SingleBankTransfer> transfers, Payer payer, BankTransferFormat bankTransferFormat)
        {
            _bankTransferFormat = bankTransferFormat;
            _bankTransferDataSet = BuilTransfersDataSet(transfers, bankTransferFormat);
            _additionalInfoHashTable = BuildAdditionalInfoHashTable(payer, bankTransferFormat);
            _transferDate = payer.TransferDate;
        }

        /// <summary>
        /// Returns the live dictionary rather than a copy, so its contents change on the next
        /// Generate call.
        /// </summary>
        public Dictionary<int, string> Errors
        {
            get { return _errors; }
        }

        public bool Generate(string targetFilePath)
        {
            return Generate(targetFilePath, false);
        }

        public bool Generate(string targetFilePath, bool useFormatSpecificFileExtension)
        {
            return Generate(targetFilePath, useFormatSpecificFileExtension, null);
        }

        /// <summary>
        /// Returns false without creating or touching the file when any row fails, and the caller
        /// then reads Errors. Only TransferDataException and TransferParamsException are collected;
        /// any other exception from the engine or the file write propagates.
        /// </summary>
        public bool Generate(string targetFilePath, bool useFormatSpecificFileExtension, Encoding fileEncoding)
        {
            if (useFormatSpecificFileExtension)
            {
                // Replaces whatever extension the path has, e.g. out\plik.dat with MilleniumESOBIG
                // becomes out\plik.imp.
                targetFilePath = Path.ChangeExtension(targetFilePath, GetTransferFormatFileExtenstion(_bankTransferFormat));
            }

            _errors.Clear();
            // A new engine per call starts with an empty builder and a reset Minibank24 operation
            // counter, so repeated Generate calls don't accumulate output.
            var generatorEngine = new BankTransferGeneratorEngine();

            // Rows keep being processed after a failure, so Errors lists every bad row in a single
            // pass.
            for (int i = 0; i < _bankTransferDataSet.TransferRows.Count; i++)
            {
                try
                {
                    generatorEngine.AddSequentiallySingleMoneyTransferOrder(_bankTransferDataSet.TransferRows[i],
                                                                            _bankTransferFormat,
                                                                            _additionalInfoHashTable);
                }
                catch (TransferDataException ex)
                {
                    AddTransferError(i, ex);
                }
                catch (TransferParamsException ex)
                {
                    AddTransferError(i,ex);
                }
            }

            if (_errors.Count > 0)
            {
                return false;
            }

            // With an empty transfer list no row initialises the engine's builder, so this call
            // throws TransferParamsException out of Generate.
            string transferOrderString = generatorEngine.CreateSequentialMultipleTransferOrder();
            // These three formats start the file with a header line holding the payer's date in
            // dd/MM/yyyy, followed by CRLF. Payer.TransferDate must be set for them, because
            // .Value throws InvalidOperationException when it is null.
            if (_bankTransferFormat == BankTransferFormat.BPHVideoTEL ||
                _bankTransferFormat == BankTransferFormat.MilleniumESOBIG ||
                _bankTransferFormat == BankTransferFormat.VideoTEL_pole12)
            {
                transferOrderString = GetFormattedTransferDate(_transferDate.Value, _bankTransferFormat) +
                                      "\r\n" + transferOrderString;
            }

            // An explicit encoding wins; otherwise the per-format default is used.
            Encoding targetFileEncoding = fileEncoding ?? GetDefaultFormatEncoding(_bankTransferFormat);
            // Passing false for append means an existing file at the path is overwritten.
            using (TextWriter writer =  new StreamWriter(targetFilePath, false, targetFileEncoding))
            {
                writer.Write(transferOrderString);
            }
            return true;
        }

        /// <summary>
        /// Code page 852 for BPHMultiCashPRO and ISO-8859-2 for CUIDuszniki, both single-byte
        /// encodings that cover Polish letters; every other format gets Encoding.Default, whose
        /// meaning depends on the runtime and the system.
        /// </summary>
        private Encoding GetDefaultFormatEncoding(BankTransferFormat bankTransferFormat)
        {
            switch (bankTransferFormat)
            {
                case BankTransferFormat.BPHMultiCashPRO:
                    return Encoding.GetEncoding("cp852");
                case BankTransferFormat.CUIDuszniki:
                    return Encoding.GetEncoding("ISO-8859-2");                    
                default:
                    return Encoding.Default;
            }
        }

        /// <summary>
        /// Builds one Transfers row per input transfer in list order, so row index i in Errors
        /// matches transfers[i]. Null properties are stored as DBNull, and dates are stored as
        /// strings already in the target format's pattern.
        /// </summary>
        private static BankTransferDataSet BuilTransfersDataSet(IList<SingleBankTransfer> transfers, BankTransferFormat bankTransferFormat)
        {
            var transfersDataSet = new BankTransferDataSet();

            foreach (var singleBankTransfer in transfers)
            {
                // NewRow only supplies a row with the table's schema; AddTransferRow copies its
                // values into a newly appended row.
                var row = transfersDataSet.TransfersDT.NewRow();

                row["NumerRachunkuKontrahenta"] = (object)singleBankTransfer.PayeeAccountNumber ?? DBNull.Value;
                row["NumerOddzialuKontrahenta"] = (object)singleBankTransfer.PayeeBankBranchNumber ?? DBNull.Value;
                row["NazwaOddzialuKontrahenta"] = (object)singleBankTransfer.PayeeBankBranchName ?? DBNull.Value;
                row["DaneKontrahenta"] = (object)singleBankTransfer.PayeeData ?? DBNull.Value;
                row["Tytul"] = (object)singleBankTransfer.Description ?? DBNull.Value;

                row["Kwota"] = (object)singleBankTransfer.Amount ?? DBNull.Value;

                if (singleBankTransfer.TransferDate == null)
                {
                    row["dataPlatnosci"] = DBNull.Value;
                }
                else
                {
                    row["dataPlatnosci"] =
                        GetFormattedTransferDate(singleBankTransfer.TransferDate.Value, bankTransferFormat);
                }

                transfersDataSet.AddTransferRow(row);
            }
            return transfersDataSet;
        }


        /// <summary>
        /// Keys are the fixed names the per-format transfer classes look up. Hashtable.Add throws
        /// on a repeated key, so each key is added exactly once; null payer values are stored as
        /// null.
        /// </summary>
        private static Hashtable BuildAdditionalInfoHashTable(Payer payer, BankTransferFormat bankTransferFormat)
        {
            var additionalInfoHashTable = new Hashtable();
            additionalInfoHashTable.Add("numerRachunkuZlewceniodawcy", payer.AccountNumber);
            additionalInfoHashTable.Add("numerOddziałuZlewceniodawcy", payer.BankBranchNumber);
            additionalInfoHashTable.Add("nazwaOddziałuZlewceniodawcy", payer.BankBranchName);

            // The date key exists only when the payer has a date, so anything reading the
            // hashtable must allow it to be missing.
            if (payer.TransferDate != null)
            {
                additionalInfoHashTable.Add("dataPlatnosci",
                                            GetFormattedTransferDate(payer.TransferDate.Value, bankTransferFormat));
            }
            
            additionalInfoHashTable.Add("daneZleceniodawcyNazwa", payer.Name);
            additionalInfoHashTable.Add("daneZleceniodawcyUlica", payer.AddressStreet);
            additionalInfoHashTable.Add("daneZleceniodawcyMiejscowosc", payer.AddressCity);
            additionalInfoHashTable.Add("daneZleceniodawcyKodPocztowy", payer.AddressZipCode);
            additionalInfoHashTable.Add("daneZleceniodawcy", payer.FullAddress);

            return additionalInfoHashTable;
        }

        /// <summary>
        /// yyyyMMdd for INGBankOnLine, FortisBank, BPHMultiCashPRO and PKOBP; yyyy-MM-dd for
        /// Minibank24, CUIDuszniki and SETIZHomeBanking; dd/MM/yyyy for the VideoTEL and ESOBIG
        /// formats, built from parts so the slash is literal and not the culture's date separator.
        /// </summary>
        private static string GetFormattedTransferDate(DateTime transferDate, BankTransferFormat bankTransferFormat)
        {
            switch (bankTransferFormat)
            {
                case BankTransferFormat.INGBankOnLine:
                    return transferDate.ToString("yyyyMMdd");
                case BankTransferFormat.Minibank24:
                    return transferDate.ToString("yyyy-MM-dd");
                case BankTransferFormat.FortisBank:
                    return transferDate.ToString("yyyyMMdd");
                case BankTransferFormat.BPHVideoTEL:
                    return transferDate.ToString("dd") + "/" + transferDate.ToString("MM") + "/" + transferDate.ToString("yyyy");
                case BankTransferFormat.VideoTEL_pole12:
                    return transferDate.ToString("dd") + "/" + transferDate.ToString("MM") + "/" + transferDate.ToString("yyyy");
                case BankTransferFormat.BPHMultiCashPRO:
                    return transferDate.ToString("yyyyMMdd");
                case BankTransferFormat.MilleniumESOBIG:
                    return transferDate.ToString("dd") + "/" + transferDate.ToString("MM") + "/" + transferDate.ToString("yyyy");
                case BankTransferFormat.PKOBP:
                    return transferDate.ToString("yyyyMMdd");
                case BankTransferFormat.CUIDuszniki:
                    return transferDate.ToString("yyyy-MM-dd");
                case BankTransferFormat.SETIZHomeBanking:
                    return transferDate.ToString("yyyy-MM-dd");
                default:
                    // Any format value without a date pattern is rejected here.
                    throw new TransferParamsException("Nieprawidłowy/niebsługiwany typ banku.\nWybrany bank: "+bankTransferFormat.ToString());
            }
        }

        /// <summary>
        /// Unknown formats fall back to .txt rather than throwing.
        /// </summary>
        private static string GetTransferFormatFileExtenstion(BankTransferFormat bankTransferFormat)
        {
            switch (bankTransferFormat)
            {
                case BankTransferFormat.INGBankOnLine:
                    return ".txt";
                case BankTransferFormat.Minibank24:
                    return ".uni";
                case BankTransferFormat.FortisBank:
                    return ".txt";
                case BankTransferFormat.BPHVideoTEL:
                    return ".imp";
                case BankTransferFormat.VideoTEL_pole12:
                    return ".imp";
                case BankTransferFormat.BPHMultiCashPRO:
                    return ".pli";
                case BankTransferFormat.MilleniumESOBIG:
                    return ".imp";
                case BankTransferFormat.PKOBP:
                    return ".txt";
                case BankTransferFormat.CUIDuszniki:
                    return ".txt";
                case BankTransferFormat.SETIZHomeBanking:
                    return ".txt";
                default:
                    return ".txt";
            }
        }
        /// <summary>
        /// Dictionary.Add cannot collide here, because Errors is cleared first and each row index
        /// is visited once.
        /// </summary>
        private void AddTransferError(int transferIndex, Exception error)
        {
            _errors.Add(transferIndex, error.Message);
        }
    }
}
