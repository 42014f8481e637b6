/*
 * Turns one data row plus batch-wide settings into a single comma-separated transfer record that
 * ends with a checksum. CreateTransfer fills this instance through validating setters, which
 * reject or normalize account numbers, branch numbers, the date, the amount and the texts, and
 * then computes the checksum from the stored fields. ToString checks each field again and writes
 * 17 positions, text ones between pipes, followed by the checksum and CRLF. The operation number
 * is a static counter shared by every instance, raised by CreateTransfer and reset to 0 by
 * zerujLicznikOperacji. The checksum and ToString walk the same positions in the same order, so a
 * change to one needs the same change in the other.
 */
using System;
using System.Data;
using System.Collections;
using System.Text;

namespace Velletec.Library.Utils2.BankTransfers.Engine
{
    /// <summary>
    /// Values are kept in the base-class fields (mNumerRachunkuZleceniodawcy, mTytul, mKwota and
    /// others) and are written through the uppercase properties. The overridden base properties
    /// below have empty setters, so assigning through them has no effect.
    /// </summary>
    internal class Minibank24MoneyTransferClass : MoneyTransferClass
    {
        /// <summary>
        /// Static, so one counter numbers transfers across all instances. It starts at 0 and
        /// CreateTransfer raises it before using it, so the first transfer after a reset gets 1.
        /// </summary>
        private static int mNR_OPERACJI;
        /// <summary>
        /// Batch number of at most three characters. It is written first in each record and carries
        /// the first checksum weight.
        /// </summary>
        private string mNR_PACZKI = "1";
        private string mDATA_WYK;
        /// <summary>
        /// Currency, attributes and operation type start with fixed defaults. Only
        /// KOD_TYPU_OPERACJI has a setter; the other two can't be changed from outside.
        /// </summary>
        private string mKOD_WALUTY = "PLN";
        private string mATRYBUTY = "2"; 
        private string mKOD_TYPU_OPERACJI = "2";  
        /// <summary>
        /// Set only by obliczSumeKontrolna, so it is null until CreateTransfer has run. Appending a
        /// null string adds nothing, so ToString would then end the record with a bare comma.
        /// </summary>
        private string mSUMA_KONTROLNA;

        public string SUMA_KONTROLNA
        {
            get { return mSUMA_KONTROLNA; }
        }
        
        public string DATA_WYK
        {
            get { return mDATA_WYK; }
            // Accepts an empty string, or exactly ten characters with digits everywhere except
            // indexes 4 and 7, which must be '-' (YYYY-MM-DD). Only the kind of each character is
            // checked, not whether the month or day exists. Any other length throws.
            set
            {
                if (value == "")
                {
                    mDATA_WYK = value;
                }
                else if (value.Length == 10)
                {
                    for (int i = 0; i < 10; i++)
                    {
                        // Indexes 4 and 7 skip the digit test and get the dash test below. A value
                        // using '/' separators passes the digit loop but throws at index 4.
                        switch (i)
                        {
                            case (4):
                                break;
                            case (7):
                                break;
                            default:
                                if (!Char.IsDigit(value[i]))
                                {
                                    throw new TransferDataException(
                                        "Nieprawidłowy format daty wykonania operacji.\nWpisana data: " +
                                        value);
                                }
                                break;
                        }
                        if (i == 4 || i == 7)
                            if (value.Substring(i, 1) != "-")
                            {
                                throw new TransferDataException(
                                    "Nieprawidłowy format daty wykonania operacji.\nWpisana data: " +
                                    value);
                            }
                    }

                    mDATA_WYK = value;
                }
                else
                {
                    throw new TransferDataException(
                        "Nieprawidłowy format daty wykonania operacji.\nWpisana data: " +
                        value);
                }
            }
        }


        public string KOD_TYPU_OPERACJI
        {
            get { return mKOD_TYPU_OPERACJI; }
            set
            {
                // Up to three characters, and empty is accepted. The same limit is checked again
                // in ToString.
                if (value.Length <= 3)
                {
                    mKOD_TYPU_OPERACJI = value;
                }
                else
                {
                    throw new TransferDataException(
                        "Nieprawidłowa długość kodu typu operacji.\nPodany kod: " + value);
                }
            }
        }

        public string ATRYBUTY
        {
            get { return mATRYBUTY; }
        }

        public string NUMER_ODDZIALU_WN
        {
            get { return this.mNumerOddzialuZleceniodawcy; }
            set
            {
                // Exactly eight characters of any kind. The value is stored in the base-class
                // payer branch field that the checksum reads.
                if (value.Length == 8)
                {
                    this.mNumerOddzialuZleceniodawcy = value;
                }
                else
                {
                    throw new TransferDataException(
                        "Nieprawidłowa długość numeru oddziału zleceniodawcy. Podany numer :" + value);
                }
            }
        }

        public string NUMER_RACHUNKU_WN
        {
            get { return this.mNumerRachunkuZleceniodawcy; }
            set
            {
                // Spaces and dashes are removed and the ends trimmed before validation. A
                // 26-character result gets "PL" prepended to make 28, a 28-character result is
                // stored as is, and any other length throws even if IsIBAN accepts it.
                String _temp = value.Trim().Replace("-", "").Replace(" ", "");
                if (IdValidator.IsIBAN(_temp))
                {
                    if (_temp.Length == 28)
                    {
                        this.mNumerRachunkuZleceniodawcy = _temp;
                    }
                    else if(_temp.Length == 26)
                    {
                        this.mNumerRachunkuZleceniodawcy = "PL"+_temp;
                    }
                    else
                    {
                        throw new TransferDataException(
                        "Nieprawidłowy numery rachunku zleceniodawcy. Podany numer :" + value);
                    }
                }
                else
                {
                    throw new TransferDataException(
                        "Nieprawidłowy numery rachunku zleceniodawcy. Podany numer :" + value);
                }
            }
        }

        public string NUMER_ODDZIALU_MA
        {
            get { return this.mNumerOddzialuKontrahenta; }
            set
            {
                if (value.Length == 8)
                {
                    this.mNumerOddzialuKontrahenta = value;
                }
                else
                {
                    throw new TransferDataException(
                        "Nieprawidłowa długość numeru oddziału kontrahenta. Podany numer :" + value);
                }
            }
        }

        public string NUMER_RACHUNKU_MA
        {
            get { return this.mNumerRachunkuKontrahenta; }
            set
            {
                // Same normalization and length rules as NUMER_RACHUNKU_WN, stored in the
                // counterparty account field.
                String _temp = value.Trim().Replace("-", "").Replace(" ", "");
                if (IdValidator.IsIBAN(_temp))
                {
                    if (_temp.Length == 28)
                    {
                        this.mNumerRachunkuKontrahenta = _temp;
                    }
                    else if (_temp.Length == 26)
                    {
                        this.mNumerRachunkuKontrahenta = "PL" + _temp;
                    }
                    else
                    {
                        throw new TransferDataException(
                        "Nieprawidłowy numery rachunku kontrahenta. Podany numer :" + value);
                    }
                }
                else
                {
                    throw new TransferDataException(
                        "Nieprawidłowy numery rachunku kontrahenta. Podany numer :" + value);
                }
            }
        }

        public string KOD_WALUTY
        {
            get { return mKOD_WALUTY; }
        }
        
        public int NR_OPERACJI
        {
            get { return mNR_OPERACJI; }
        }
        
        public string NR_PACZKI
        {
            get { return mNR_PACZKI; }       
            set
            {
                // Up to three characters. An empty value passes here but is rejected later by
                // ToString.
                if (value.Length <= 3)
                {
                    this.mNR_PACZKI = value;
                }
                else
                {
                    throw new TransferDataException("Nieprawidłowy numer paczki.");
                }
            }
        }
        
        public override string Tytul
        {
            get
            {
                return this.mTytul;
            }
            set
            {
                // Titles longer than 140 characters are cut to their first 140 instead of being
                // rejected. Any exception from the cut is rethrown as TransferDataException.
                if (value.Length <= 140)
                {
                    mTytul = value;
                }
                else
                {
                    try
                    {
                        this.mTytul = value.Substring(0, 140);
                    }
                    catch (Exception ex)
                    {
                        throw new TransferDataException(" Błąd przy zapisywaniu tytułu.\nSzczegóły: " + ex.Message);
                    }
                }
            }
        }

        public override string Kwota
        {
            get { return this.mKwota; }
            set
            {
                // Parses with the current culture, rounds to two places using Decimal.Round's
                // default round-half-to-even rule, and stores the result with '.' as the
                // separator. For example, in a culture with a comma decimal separator, "10,005"
                // parses to 10.005, rounds to 10.00 and is stored as "10.00". The scale isn't
                // padded, so "10" stays "10". The 19-character limit applies to the input text.
                if (value.Length <= 19)
                {
                    try
                    {
                        decimal _kwota = decimal.Parse(value);
                        this.mKwota = Decimal.Round(_kwota, 2).ToString().Replace(",", ".");
                    }
                    catch (Exception ex)
                    {
                        // Parse failures such as a non-numeric string are rethrown as
                        // TransferDataException.
                        throw new TransferDataException(
                            "Bład przy konwertowaniu kwoty do podanego formatu.\nSzczegóły"+ ex.Message);
                    }
                }
                else
                {
                    throw new TransferDataException("Nieprawidłowy format kwoty. Wprowadzona kwota: " + value);
                }
            }
        }

        public override string DaneKontrahenta
        {
            get { return this.mDaneKontrahenta; }
            set
            {
                // Same 140-character cut as Tytul, applied to the counterparty text.
                if (value.Length <= 140)
                {
                    this.mDaneKontrahenta = value;
                }
                else
                {
                    try
                    {
                        this.mDaneKontrahenta = value.Substring(0, 140);
                    }
                    catch (Exception ex)
                    {
                        throw new TransferDataException(
                            " Błąd przy zapisywaniu danych kontrahenta.\nSzczegóły: " + ex.Message);
                    }
                }
            }
        }

        public override string DaneZleceniodawcy
        {
            get { return this.mDaneZleceniodawcy; }
            // This property and the four below ignore assignment. Their values come only from the
            // uppercase properties, and DaneZleceniodawcy keeps whatever the base class holds.
            set {}
        }

        public override string NumerOddzialuKontrahenta
        {
            get { return this.mNumerOddzialuKontrahenta; }
            set { }
        }

        public override string NumerRachunkuKontrahenta
        {
            get { return this.mNumerRachunkuKontrahenta; }
            set { }
        }

        public override string NumerRachunkuZleceniodawcy
        {
            get { return this.mNumerRachunkuZleceniodawcy; }
            set { }
        }

        public override string NumerOddzialuZleceniodawcy
        {
            get { return this.mNumerOddzialuZleceniodawcy; }
            set { }
        }
        
        /// <summary>
        /// Fills this same instance and returns it rather than a new object, so each call
        /// overwrites the previous transfer's fields. It reads "numerRachunkuZlewceniodawcy",
        /// "numerOddziałuZlewceniodawcy" and "dataPlatnosci" from additionalInfo, and the account,
        /// branch, title, amount and counterparty columns from the row. A missing Hashtable key
        /// yields null, so the ToString call on it throws NullReferenceException.
        /// </summary>
        public override MoneyTransferClass CreateTransfer(DataRow dr, Hashtable additionalInfo)
        {
            // The counter is raised first, so it already holds this transfer's number when the
            // checksum is computed at the end.
            mNR_OPERACJI += 1;
            // The account setter runs before the branch lookup, so an invalid account throws
            // before any branch number is derived from it.
            this.NUMER_RACHUNKU_WN = additionalInfo["numerRachunkuZlewceniodawcy"].ToString();
            // This IBAN test runs on the raw string, before the setter strips spaces and dashes.
            // When it passes, the branch number is derived from the account by
            // PodajNROddzialuZIBAN; otherwise it comes from a separate additionalInfo entry.
            // Either way it must be eight characters.
            if (IdValidator.IsIBAN(additionalInfo["numerRachunkuZlewceniodawcy"].ToString()))
            {
                this.NUMER_ODDZIALU_WN = BankTransferGeneratorEngine.PodajNROddzialuZIBAN(additionalInfo["numerRachunkuZlewceniodawcy"].ToString()).ToString();
            }
            else
            {
                this.NUMER_ODDZIALU_WN = additionalInfo["numerOddziałuZlewceniodawcy"].ToString();
            }
            this.NUMER_RACHUNKU_MA = dr["numerRachunkuKontrahenta"].ToString();
            if (IdValidator.IsIBAN(dr["numerRachunkuKontrahenta"].ToString()))
            {
                this.NUMER_ODDZIALU_MA = BankTransferGeneratorEngine.PodajNROddzialuZIBAN(dr["numerRachunkuKontrahenta"].ToString()).ToString();
            }
            else
            {
                this.NUMER_ODDZIALU_MA = dr["numerOddzialuKontrahenta"].ToString();
            }

            // CRLF, LF, tabs and '|' become spaces because ToString encloses text fields in '|'
            // and writes one record per line. The cleaned text then goes through the 140-character
            // cut in the setter.
            this.Tytul = dr["tytul"].ToString().Replace("\r\n", " ").Replace("\t"," ").Replace("\n", " ").Replace("|", " ").Trim();
            if (this.Tytul == "")
            {
                // An empty title after cleaning is replaced by a fixed default text, so the record
                // never has an empty title.
                this.Tytul = "Wypłata świadczeń";
            }
            // The column must hold a decimal or the cast throws. The value is rounded, turned into
            // a current-culture string, and parsed back by the Kwota setter, which stores it with
            // '.'.
            this.Kwota = Decimal.Round((decimal)dr["kwota"], 2).ToString();
            this.DaneKontrahenta = dr["daneKontrahenta"].ToString().Replace("\r\n", " ").Replace("\t", " ").Replace("\n", " ").Replace("|", " ").Trim();
            // An empty payment date is accepted and later leaves the date position empty in the
            // record.
            this.DATA_WYK = additionalInfo["dataPlatnosci"].ToString();
            // Runs last because it reads every field set above. Its return value is discarded; the
            // result is kept in mSUMA_KONTROLNA for ToString.
            obliczSumeKontrolna();
            return this;
        }

        /// <summary>
        /// For each of the 17 record positions, in ToString order, it adds the position's
        /// character-code sum times a weight. The weight starts at 2 and doubles each time,
        /// reaching 131072 for the last position. Empty positions are passed as "" and add 0 but
        /// still use up a weight, so later fields keep their weights. The total's decimal string is
        /// cut to its first ten digits, not reduced by modulo. A null field or any other failure is
        /// rethrown as TransferDataException.
        /// </summary>
        private Int64 obliczSumeKontrolna()
        {
            Int64 result;
            String _result;
            Int32 _exp = 2;

            try
            {
                result = 0;
                // Example: batch number "1" gives 49 × 2 = 98.
                result += obliczSumePosrednia(this.NR_PACZKI) * _exp;
                _exp *= 2;
                // Reads the shared counter as text. Operation 12, for example, gives (49 + 50) × 4
                // = 396.
                result += obliczSumePosrednia(this.NR_OPERACJI.ToString()) * _exp;
                _exp *= 2;
                result += obliczSumePosrednia(this.mNumerOddzialuZleceniodawcy) * _exp;
                _exp *= 2;
                result += obliczSumePosrednia(this.mNumerRachunkuZleceniodawcy) * _exp;
                _exp *= 2;
                result += obliczSumePosrednia(this.mNumerOddzialuKontrahenta) * _exp;
                _exp *= 2;
                result += obliczSumePosrednia(this.mNumerRachunkuKontrahenta) * _exp;
                _exp *= 2;
                // Weight 128 belongs to the empty position between the counterparty account and
                // the title in ToString.
                result += obliczSumePosrednia("") * _exp;
                _exp *= 2;
                result += obliczSumePosrednia(this.mTytul) * _exp;
                _exp *= 2;
                // The checksum uses the amount rounded to a whole number. In a culture with a
                // comma decimal separator, "12.50" becomes "12,50", parses to 12.50, and rounds
                // half-to-even to 12. That gives (49 + 50) × 512 = 50688. An amount with no '.' is
                // summed as stored.
                if (this.mKwota.IndexOf(".") != -1)
                {
                    string _temp = this.mKwota.Replace(".", ",");
                    decimal _bigDec = Decimal.Parse(_temp);
                    String _kwota = Decimal.Round(_bigDec, 0).ToString();
                    result += obliczSumePosrednia(_kwota) * _exp;
                    
                }
                else
                {
                    result += obliczSumePosrednia(this.mKwota) * _exp;
                }
                _exp *= 2;
                result += obliczSumePosrednia(this.mKOD_WALUTY) * _exp;
                _exp *= 2;
                result += obliczSumePosrednia(this.mDaneKontrahenta) * _exp;
                _exp *= 2;
                // Weights 4096 and 8192 match the two empty positions after the counterparty text
                // in ToString.
                result += obliczSumePosrednia("") * _exp;
                _exp *= 2;
                result += obliczSumePosrednia("") * _exp;
                _exp *= 2;
                result += obliczSumePosrednia(this.mATRYBUTY) * _exp;
                _exp *= 2;
                result += obliczSumePosrednia(this.mKOD_TYPU_OPERACJI) * _exp;
                _exp *= 2;
                result += obliczSumePosrednia(this.mDATA_WYK) * _exp;
                _exp *= 2;
                // Weight 131072 matches the empty position after the date, just before the
                // checksum itself.
                result += obliczSumePosrednia("") * _exp;
                _result = result.ToString();
                // A total of 123456789012, for example, is stored as "1234567890". Totals of ten
                // digits or fewer are kept whole.
                if (_result.Length > 10)
                {
                    _result = _result.Remove(10, _result.Length - 10);
                }
                this.mSUMA_KONTROLNA = _result;
                return Convert.ToInt64(_result);
            }
            catch (System.Exception ex)
            {
                throw new TransferDataException("Problem z obliczeniem sumy kontrolnej dla przelewu.\n Szczegóły: " + ex.Message);
            }
        }

        /// <summary>
        /// Sums the character codes of a field. Null throws and empty returns 0. ASCIIEncoding
        /// turns every non-ASCII character into '?' (63), so each 63 is looked up again from the
        /// original character. For example, "a?" gives 97 + 63 = 160, and "ść" gives 156 + 230 =
        /// 386.
        /// </summary>
        private int obliczSumePosrednia(string source)
        {
            if (source == null)
            {
                throw new TransferDataException("Pole do policzenia sumy pośredniej jest niezainicjalizowane.");
            }
            else if (source == "")
            {
                return 0;
            }            
            int result = 0;
            ASCIIEncoding encoding = new ASCIIEncoding();
            byte[] byteSource = encoding.GetBytes(source);

            for (int i = 0; i < byteSource.Length; i++)
            {
                // Index i is used on both the bytes and the string, which relies on one byte per
                // character as ASCIIEncoding gives for ordinary characters.
                if (byteSource[i] == 63)
                {
                    result += this.polskieZnaczki(source.Substring(i, 1));
                }
                else
                {
                    result += byteSource[i];
                }                
            }
            return result;
        }

        /// <summary>
        /// Maps a real '?' back to 63 and each Polish letter, upper and lower case, to the fixed
        /// code in the table. It is only called for characters that ASCIIEncoding replaced.
        /// </summary>
        private int polskieZnaczki(String source)
        {
            switch (source)
            {
                case "?":
                    return 63;
                case "Ą":
                    return 165;
                case "Ć":
                    return 198;
                case "Ę":
                    return 202;
                case "Ł":
                    return 163;
                case "Ń":
                    return 209;
                case "Ó":
                    return 211;
                case "Ś":
                    return 140;
                case "Ź":
                    return 143;
                case "Ż":
                    return 175;
                case "ą":
                    return 185;    
                case "ć":
                    return 230;
                case "ę":
                    return 234;
                case "ł":
                    return 179;
                case "ń":
                    return 241;
                case "ó":
                    return 243;
                case "ś":
                    return 156;
                case "ź":
                    return 159;
                case "ż":
                    return 191;
                
                // Any other non-ASCII character, accented letters from other languages for
                // example, throws a plain Exception. obliczSumeKontrolna then rethrows it as
                // TransferDataException, so such text makes CreateTransfer fail.
                default:
                    throw new Exception("Błąd. Nieprawidłowy znak trafił do funckji!!!");
            }
        }

        /// <summary>
        /// Builds one record with 17 comma-separated positions followed by the checksum and CRLF.
        /// Text positions are enclosed in '|', and empty positions appear as "||". The batch
        /// number, operation number, amount and operation type are written without pipes. Every
        /// field is checked again, and any violation throws TransferDataException.
        /// </summary>
        public override string ToString()
        {
            StringBuilder _fileContent = new StringBuilder();

            #region NR_PACZKI

            if (this.NR_PACZKI != null && this.NR_PACZKI != "")
            {
                if (this.NR_PACZKI.Length <= 3) 
                {
                    _fileContent.Append(this.NR_PACZKI);
                }
                else
                {
                    throw new TransferDataException("Nieprawidłowy numer paczki.\nPodany numer: " + this.NR_PACZKI);
                }
            }
            else
            {
                throw new TransferDataException("Nieprawidłowy numer paczki.\nPodany numer: " + this.NR_PACZKI);
            }
            #endregion

            _fileContent.Append(',');

            #region NR_OPERACJI
            // Must be between 1 and 9999. It reads the shared counter at the time of the call, so
            // the number written matches the one in the checksum only if ToString runs before the
            // next CreateTransfer or reset.
            if (this.NR_OPERACJI > 0 )
            {   
                if (this.NR_OPERACJI.ToString().Length <= 4)
                {
                    _fileContent.Append(this.NR_OPERACJI);
                }
                else
                {
                    throw new TransferDataException("Nieprawidłowy numer operacji.\nPodany numer: " + this.NR_OPERACJI);
                }
            }
            else
            {
                throw new TransferDataException("Nieprawidłowy numer operacji.\nPodany numer: " + this.NR_OPERACJI);
            }
            #endregion

            _fileContent.Append(',');
            _fileContent.Append('|');

            #region NUMER_ODDZIALU_WN
            if (this.NUMER_ODDZIALU_WN != null && this.NUMER_ODDZIALU_WN.Length == 8)
            {
                _fileContent.Append(this.NUMER_ODDZIALU_WN);
            }
            else
            {
                throw new TransferDataException("Nieprawidłowy numer oddziału banku zleceniodawcy.\nPodany numer: " + this.NUMER_ODDZIALU_WN);
            }
            #endregion

            _fileContent.Append('|');
            _fileContent.Append(',');
            _fileContent.Append('|');

            #region NUMER_RACHUNKU_WN
            // The setter always stores 28 characters, so this 54-character limit is only reached
            // if the base field is filled another way.
            if (this.NUMER_RACHUNKU_WN != null && this.NUMER_RACHUNKU_WN.Length <= 54)
            {
                _fileContent.Append(this.NUMER_RACHUNKU_WN);
            }
            else
            {
                throw new TransferDataException("Nieprawidłowy numer rachunku banku zleceniodawcy.\nPodany numer: " + this.NUMER_RACHUNKU_WN);
            }
            #endregion

            _fileContent.Append('|');
            _fileContent.Append(',');
            _fileContent.Append('|');

            #region NUMER_ODDZIALU_MA
            if (this.NUMER_ODDZIALU_MA != null && this.NUMER_ODDZIALU_MA.Length == 8)
            {
                _fileContent.Append(this.NUMER_ODDZIALU_MA);
            }
            else
            {
                throw new TransferDataException("Nieprawidłowy numer oddziału banku kontrahenta.\nPodany numer: " + this.NUMER_ODDZIALU_MA);
            }
            #endregion

            _fileContent.Append('|');
            _fileContent.Append(',');
            _fileContent.Append('|');

            #region NUMER_RACHUNKU_MA
            if (this.NUMER_RACHUNKU_MA != null && this.NUMER_RACHUNKU_MA.Length <= 54)
            {
                _fileContent.Append(this.NUMER_RACHUNKU_MA);
            }
            else
            {
                throw new TransferDataException("Nieprawidłowy numer rachunku banku zleceniodawcy.\nPodany numer: " + this.NUMER_RACHUNKU_MA);
            }

            #endregion

            // These characters close the counterparty account and write the empty position that
            // carries checksum weight 128.
            _fileContent.Append('|');
            _fileContent.Append(',');
            _fileContent.Append('|');
            _fileContent.Append('|');
            _fileContent.Append(',');
            _fileContent.Append('|');

            #region Tytul
            if (this.Tytul != null && this.Tytul.Length <= 140)
            {
                _fileContent.Append(this.Tytul);
            }
            else
            {
                throw new TransferDataException("Nieprawidłowy tytuł przelewu.\nPodany tytuł: " + this.Tytul);
            }
            #endregion

            _fileContent.Append('|');
            _fileContent.Append(',');

            #region Kwota
            // Written with '.' as the separator and with no enclosing pipes.
            if (this.Kwota != null && this.Kwota.Length <= 19)
            {
                _fileContent.Append(this.Kwota);
            }
            else
            {
                throw new TransferDataException("Nieprawidłowy kwota przelewu.\nPodana kwota: " + this.Kwota);
            }
            #endregion

            _fileContent.Append(',');
            _fileContent.Append('|');

            #region KOD_WALUTY
            if (this.KOD_WALUTY != null && this.KOD_WALUTY != "")
            {
                if (this.KOD_WALUTY.Length <= 3)
                {
                    _fileContent.Append(this.KOD_WALUTY);
                }
                else
                {
                    throw new TransferDataException("Nieprawidłowy kod waluty.\nPodany kod: " + this.KOD_WALUTY);
                }
            }
            else
            {
                throw new TransferDataException("Nieprawidłowy kod waluty.\nPodany kod: " + this.KOD_WALUTY);
            }
            #endregion

            _fileContent.Append('|');
            _fileContent.Append(',');
            _fileContent.Append('|');

            #region DaneKontrahenta

            if (this.DaneKontrahenta != null && this.DaneKontrahenta.Length <= 140)
            {
                _fileContent.Append(this.DaneKontrahenta);
            }
            else
            {
                throw new TransferDataException("Nieprawidłowe dane klienta.\nPodane dane: " + this.DaneKontrahenta);
            }
            #endregion

            // Closes the counterparty text and writes two empty positions, matching checksum
            // weights 4096 and 8192.
            _fileContent.Append('|');
            _fileContent.Append(',');
            _fileContent.Append('|');
            _fileContent.Append('|');
            _fileContent.Append(',');
            _fileContent.Append('|');
            _fileContent.Append('|');
            _fileContent.Append(',');
            
            _fileContent.Append('|');
            
            #region ATRYBUTY
            if (this.ATRYBUTY != null && this.ATRYBUTY.Length <= 10)
            {
                _fileContent.Append(this.ATRYBUTY);
            }
            else
            {
                throw new TransferDataException("Nieprawidłowe atrybuty przelewu.\nPodane atrybuty: " + this.ATRYBUTY);
            }
            #endregion
            
            _fileContent.Append('|');
            _fileContent.Append(',');

            #region KOD_TYPU_OPERACJI
            if (this.KOD_TYPU_OPERACJI != null && this.KOD_TYPU_OPERACJI.Length <= 3)
            {
                _fileContent.Append(this.KOD_TYPU_OPERACJI);
            }
            else
            {
                throw new TransferDataException("Nieprawidłowy kod typu operacji.\nPodane atrybuty: " +this.KOD_TYPU_OPERACJI);
            }
            #endregion
            
            _fileContent.Append(',');
            _fileContent.Append('|');

            #region DATA_WYK
            // Null throws, ten characters are written, and an empty value writes nothing, leaving
            // "||". Any other length throws, though the setter already prevents that.
            if (this.DATA_WYK != null)
            {
                if (this.DATA_WYK.Length == 10)
                {
                    _fileContent.Append(this.DATA_WYK);
                }
                else if (this.DATA_WYK != "")
                {
                    throw new TransferDataException("Nieprawidłowa data wykonania przelewu .\nPodane data: " + this.DATA_WYK + "\nPrawidłowy format: RRRR-MM-DD");
                }
            }
            else
            {
                throw new TransferDataException("Nieprawidłowa data wykonania przelewu .\nPodane data: " + this.DATA_WYK + "\nPrawidłowy format: RRRR-MM-DD");
            }
            #endregion
            
            // Closes the date and writes the empty last position. The checksum follows after a
            // comma and is not enclosed in pipes.
            _fileContent.Append('|');
            _fileContent.Append(',');
            _fileContent.Append('|');
            _fileContent.Append('|');

            _fileContent.Append(',');
            _fileContent.Append(this.SUMA_KONTROLNA);
            _fileContent.Append("\r\n");

            return _fileContent.ToString();
        }

        /// <summary>
        /// Resets the shared counter to 0, so the next CreateTransfer numbers its transfer 1. Call
        /// it before each new batch, since the counter otherwise keeps rising across batches and
        /// ToString rejects numbers above 9999.
        /// </summary>
        public static void zerujLicznikOperacji()
        {
            mNR_OPERACJI = 0;
        }
    }
}
