/*
 * Builds one colon-separated transfer record, with every value wrapped in double quotes, from a
 * data row plus the sender's name, street, town and postcode taken from additionalInfo.
 * CreateTransfer must run first. It sends each raw value through the validating setters on this
 * instance, replaces double quotes in free text, splits the counterparty data into three lines of
 * up to 35 characters, and cuts the title to 35 characters. ToString then reads those members back
 * in a fixed order and throws TransferDataException at the first required value that is missing or
 * too long. The record ends with CRLF.
 */
using System;
using System.Text;
using System.Data;
using System.Collections;

namespace Velletec.Library.Utils2.BankTransfers.Engine
{
    class SETIZTransferClass : MoneyTransferClass
    {

        string mDataPlatnosci;
        /// <summary>
        /// Read-only, so it is written unchanged as field 11 of every record.
        /// </summary>
        private string mSkrotWaluty = "PLN";
        private string[] mTabelaKontrahent = new string[2];
        public string SkrotWaluty { get { return mSkrotWaluty; } }
        public string DataPlatnosci { get { return mDataPlatnosci; } set { mDataPlatnosci = value; } }
        public override string NumerRachunkuKontrahenta
        {
            get
            {
                return mNumerRachunkuKontrahenta;
            }
            set
            {
                // Same cleaning as the PKOTransferClass setter: it trims the value and drops
                // dashes and spaces. It then keeps 26 characters, or a 28-character value holding
                // exactly one "PL", which is stored without that pair. Anything else throws with
                // the value as given.
                string temp = value.Trim().Replace("-", "").Replace(" ", "");
                if (IdValidator.IsIBAN(temp))
                {
                    if (temp.Length == 26)
                    {
                        mNumerRachunkuKontrahenta = temp;
                        return;
                    }
                    else if (temp.Length == 28)
                    {
                        if (temp.Replace("PL", "").Length == 26)
                        {
                            mNumerRachunkuKontrahenta = temp.Replace("PL", "");
                            return;
                        }
                        else
                        {
                            throw new TransferDataException("Numer rachunku kontrahenta jest niepoprawny\nPodany numer: " + value);
                        }
                    }
                    else
                    {
                        throw new TransferDataException("Numer rachunku kontrahenta jest niepoprawny\nPodany numer: " + value);
                    }
                }
                else
                {
                    throw new TransferDataException("Numer rachunku kontrahenta jest niepoprawny\nPodany numer: " + value);
                }
            }
        }
        public override string NumerRachunkuZleceniodawcy
        {
            get
            {
                return mNumerRachunkuZleceniodawcy;
            }
            set
            {
                // Same rules for the sender account.
                string temp = value.Trim().Replace("-", "").Replace(" ", "");
                if (IdValidator.IsIBAN(temp))
                {
                    if (temp.Length == 26)
                    {
                        mNumerRachunkuZleceniodawcy = temp;
                        return;
                    }
                    else if (temp.Length == 28)
                    {
                        if (temp.Replace("PL", "").Length == 26)
                        {
                            mNumerRachunkuZleceniodawcy = temp.Replace("PL", "");
                            return;
                        }
                        else
                        {
                            throw new TransferDataException("Numer rachunku zleceniodawcy jest niepoprawny\nPodany numer: " + value);
                        }
                    }
                    else
                    {
                        throw new TransferDataException("Numer rachunku zleceniodawcy jest niepoprawny\nPodany numer: " + value);
                    }
                }
                else
                {
                    throw new TransferDataException("Numer rachunku zleceniodawcy jest niepoprawny\nPodany numer: " + value);
                }
            }

        }
        public virtual string NRBZleceniodawcy
        {
            get
            {
                return mNumerOddzialuZleceniodawcy;
            }
            set
            {
                // Only the length is checked, so any 8 characters are accepted.
                if (value.Length == 8)
                    mNumerOddzialuZleceniodawcy = value;
                else
                    throw new TransferDataException("Nieprawidłowa długość numeru oddziału banku zleceniodawcy.\nPodany numer: " + value);
            }
        }
        public virtual string NRBKontrahenta
        {
            get
            {
                return mNumerOddzialuKontrahenta;
            }
            set
            {
                if (value.Length == 8)
                    mNumerOddzialuKontrahenta = value;
                else
                    throw new TransferDataException("Nieprawidłowa długość numeru oddziału banku kontrahenta.\nPodany numer: " + value);
            }
        }

        string mDataRealizacjiWyplaty;
        /// <summary>
        /// No validation here. CreateTransfer stores a culture-formatted short date, and ToString
        /// requires a non-empty value for the last field.
        /// </summary>
        public virtual string DataRealizacjiWyplaty
        {
            get
            {
                return mDataRealizacjiWyplaty;
            }
            set
            {
                mDataRealizacjiWyplaty = value;
            }
        }

        public string[] TabelaKontrahent
        {
            get
            {
                return mTabelaKontrahent;
            }
            set
            {
                // Up to three slots are accepted, but ToString reads indexes 0 to 2, so the array
                // needs all three, null slots included.
                if (value.Length <= 3)
                    mTabelaKontrahent = value;
                else
                    throw new TransferDataException(" Błąd przy zapisywaniu kontrahenta.\n  Zbyt duża tabela danych. ");
            }
        }


        public override string Kwota
        {
            get
            {
                return mKwota;
            }
            set
            {
                // Same amount rules as PKOTransferClass: a 14-character limit on the raw input, a
                // current-culture parse, half-to-even rounding at two decimals, and a decimal
                // comma turned into a dot. For example, "10,125" under a comma culture becomes
                // "10.12".
                if (value.Length <= 14)
                {
                    try
                    {
                        decimal kwota = decimal.Parse(value);
                        mKwota = Decimal.Round(kwota, 2).ToString().Replace(",", ".");
                    }
                    catch (Exception ex)
                    {
                        throw new TransferDataException("Bład przy konwertowaniu kwoty do podanego formatu.\nSzczegóły" + ex.Message);
                    }
                }
                else
                    throw new TransferDataException("Nieprawidłowy format kwoty. Wprowadzona kwota: " + value);
            }
        }
    
        /// <summary>
        /// Metoda dzieli tablice na linie tekstu. Przyjmuje podany strumień wejściowy i dzieli na linie. Czy można obciąć to źle podzielony tekst 
        /// </summary>
        protected string[] podzielNaLinie(string strumienWejsciowy, int rozmiarTabeli, int dlugoscLinii, bool czyObciac)
        {

            string[] tablica = new string[rozmiarTabeli];
            string temp = strumienWejsciowy.Replace("\r\n", " ").Replace("\t", " ").Replace("\n", " ").Replace("|", " ").Replace(",", " ").Trim();
            int wskSluzacy = 0, wskPoz = 0;
            while (wskSluzacy < rozmiarTabeli)
            {

                if (wskPoz != -1)
                {
                    // Beyond the comma and line-break replacement, double quotes in each finished
                    // line become spaces, because ToString wraps every value in quotes and an
                    // embedded quote would end the field early.
                    tablica[wskSluzacy] = BankTransferGeneratorEngine.ZnajdzLinieOkreslonejDlugosci(temp, ref wskPoz, dlugoscLinii).Replace("\"", " ");
                    if (wskSluzacy == (rozmiarTabeli - 1))
                    {
                        if (wskPoz != -1 && !czyObciac)
                            throw new TransferDataException("Nie osiagnieto końca parsowanego tekstu i nie zezwolono na jego obcięcie.\nTekst:\n" + strumienWejsciowy);
                        return tablica;
                    }
                    wskSluzacy++;
                }
                else
                    return tablica;
            }
            // Reached only when rozmiarTabeli is 0.
            throw new TransferDataException("Błąd przy parsowaniu tekstu. Tekst:\n" + strumienWejsciowy);
        }


        /// <summary>
        /// Fills this instance from one row and additionalInfo and returns the same object, so
        /// reusing an instance overwrites the earlier row.
        /// </summary>
        public override MoneyTransferClass CreateTransfer(DataRow dr, Hashtable additionalInfo)
        {
            NumerRachunkuZleceniodawcy = additionalInfo["numerRachunkuZlewceniodawcy"].ToString();
            foreach (DataColumn s in dr.Table.Columns)
                Console.WriteLine(s.ColumnName + ": " + dr[s.ColumnName].ToString());

            // The IBAN test runs on the raw text, not on the cleaned stored value. Otherwise the
            // branch number comes from a separate key and must be 8 characters.
            if (IdValidator.IsIBAN(additionalInfo["numerRachunkuZlewceniodawcy"].ToString()))
            {
                NRBZleceniodawcy = BankTransferGeneratorEngine.PodajNROddzialuZIBAN(additionalInfo["numerRachunkuZlewceniodawcy"].ToString()).ToString();
            }
            else
            {
                NRBZleceniodawcy = additionalInfo["numerOddziałuZlewceniodawcy"].ToString();
            }
            NumerRachunkuKontrahenta = dr["numerRachunkuKontrahenta"].ToString();
            if (IdValidator.IsIBAN(dr["numerRachunkuKontrahenta"].ToString()))
            {
                NRBKontrahenta = BankTransferGeneratorEngine.PodajNROddzialuZIBAN(dr["numerRachunkuKontrahenta"].ToString()).ToString();
            }
            else
            {
                NRBKontrahenta = dr["numerOddzialuKontrahenta"].ToString();
            }
            // Quotes are replaced so that the sender details cannot close their quoted fields
            // early.
            NazwaZleceniodawcy = additionalInfo["daneZleceniodawcyNazwa"].ToString().Replace("\"", " ");
            UlicaZleceniodawcy = additionalInfo["daneZleceniodawcyUlica"].ToString().Replace("\"", " ");
            MiejscowoscZleceniodawcy = additionalInfo["daneZleceniodawcyMiejscowosc"].ToString().Replace("\"", " ");
            KodPocztowyZleceniodawcy = additionalInfo["daneZleceniodawcyKodPocztowy"].ToString().Replace("\"", " ");
            Kwota = dr["kwota"].ToString();
            // The date is set only when the column holds a value, and it is reformatted with
            // ToShortDateString in the current culture. When the column is DBNull the property
            // stays null, and ToString throws at the last field.
            if (dr["dataPlatnosci"] != null && dr["dataPlatnosci"] != DBNull.Value) DataRealizacjiWyplaty = DateTime.Parse(dr["dataPlatnosci"] as string).ToShortDateString();
            // Three lines of up to 35 characters, with truncation allowed.
            TabelaKontrahent = podzielNaLinie(dr["daneKontrahenta"].ToString(), 3, 35, true);
            if (dr["tytul"] != DBNull.Value)
            {
                // A title longer than 35 characters is cut to its first 35 before quotes are
                // replaced and it is trimmed, so leading spaces count toward the limit and the
                // result can be shorter. A DBNull title gets the fixed default text.
                if (dr["tytul"].ToString().Length > 35)
                    mTytul = dr["tytul"].ToString().Substring(0, 35).Replace("\"", " ").Trim();
                else mTytul = dr["tytul"].ToString().Replace("\"", " ").Trim();
            }
            else
                mTytul = "Świadczenia, lista wypłat";

            return this;
        }

        /// <summary>
        /// The numbered comments after each colon count separators, so the record has 15 fields. A
        /// missing required value throws at its position. The title and the second and third
        /// counterparty lines are optional and are written as an empty quoted pair when absent.
        /// </summary>
        public override string ToString()
        {
            StringBuilder query = new StringBuilder();
            if (Kwota != null && Kwota != "")
                query.Append("\"" + Kwota + "\"");
            else throw new TransferDataException("Nie podano kwoty przelewu!!!");
            query.Append(':');//1

            if (NRBZleceniodawcy != null && NRBZleceniodawcy != "")
                query.Append("\"" + NRBZleceniodawcy + "\"");
            else throw new TransferDataException("Nie podano numeru oddziału zleceniodawcy!!!");
            query.Append(':');//2

            if (NRBKontrahenta != null && NRBKontrahenta != "")
                query.Append("\"" + NRBKontrahenta + "\"");
            else throw new TransferDataException("Nie podano numeru oddziału kontrahenta!!!");
            query.Append(':');//3

            if (NumerRachunkuZleceniodawcy != null && NumerRachunkuZleceniodawcy != "")
                query.Append("\"" + NumerRachunkuZleceniodawcy + "\"");
            else throw new TransferDataException("Nie podano numeru rachunku zleceniodawcy!!!");
            query.Append(':');//4

            if (NumerRachunkuKontrahenta != null && NumerRachunkuKontrahenta != "")
                query.Append("\"" + NumerRachunkuKontrahenta + "\"");
            else throw new TransferDataException("Nie podano numeru rachunku kontrahenta!!!");
            query.Append(':'); //5

            // A null first line writes nothing at all, not even quotes, unlike fields 13 and 14,
            // which write an empty pair.
            if (TabelaKontrahent[0] != null)
            {
                if (TabelaKontrahent[0].Length <= 35)
                {
                    query.Append("\"" + TabelaKontrahent[0].Trim() + "\"");
                }
                else
                    throw new TransferDataException("Nieprawidłowa długość pierwszej części danych kontrahenta. ");
            }
            query.Append(':'); //6
            if (UlicaZleceniodawcy != null && UlicaZleceniodawcy != "")
                query.Append("\"" + UlicaZleceniodawcy + "\"");
            else throw new TransferDataException("Nie podano ulicy zleceniodawcy.");
            query.Append(':');//7

            // The sender name is written twice, as fields 8 and 10.
            if (NazwaZleceniodawcy != null && NazwaZleceniodawcy != "")
                query.Append("\"" + NazwaZleceniodawcy + "\"");
            else throw new TransferDataException("Nie podano nazwy zleceniodawcy.");
            query.Append(':');//8

            // Postcode and town share one field, joined by a space. If both are empty the field is
            // left out entirely, without quotes, and if only one is present the build throws.
            if (KodPocztowyZleceniodawcy != null && KodPocztowyZleceniodawcy != "" && MiejscowoscZleceniodawcy != null && MiejscowoscZleceniodawcy != "")
                query.Append("\"" + KodPocztowyZleceniodawcy + " " + MiejscowoscZleceniodawcy + "\"");
            else if (KodPocztowyZleceniodawcy != null && KodPocztowyZleceniodawcy != "")
                throw new TransferDataException("Nie podano miejscowości zleceniodawcy.");
            else if (MiejscowoscZleceniodawcy != null && MiejscowoscZleceniodawcy != "")
                throw new TransferDataException("Nie podano kodu pocztowego zleceniodawcy.");
            query.Append(':');//9

            if (NazwaZleceniodawcy != null && NazwaZleceniodawcy != "")
                query.Append("\"" + NazwaZleceniodawcy + "\"");
            else throw new TransferDataException("Nie podano nazwy zleceniodawcy.");
            query.Append(':');//10

            if (SkrotWaluty != null && SkrotWaluty != "")
                query.Append("\"" + SkrotWaluty + "\"");
            else throw new TransferDataException("Nie podano skrótu waluty!!!");
            query.Append(':');//11

            if (Tytul != null && Tytul != "")
                query.Append("\"" + Tytul + "\"");
            else query.Append("\"\"");
            query.Append(':');//12

            if (TabelaKontrahent[1] != null)
            {
                if (TabelaKontrahent[1].Length <= 35)
                {
                    query.Append("\"" + TabelaKontrahent[1].Trim() + "\"");
                }
                else
                    throw new TransferDataException("Nieprawidłowa długość drugiej części danych kontrahenta. ");
            }
            else query.Append("\"\"");
            query.Append(':'); //13
            if (TabelaKontrahent[2] != null)
            {
                if (TabelaKontrahent[2].Length <= 35)
                {
                    query.Append("\"" + TabelaKontrahent[2].Trim() + "\"");
                }
                else
                    throw new TransferDataException("Nieprawidłowa długość trzeciej części danych kontrahenta. ");
            }
            else query.Append("\"\"");
            query.Append(':');//14

            // The payout date is required and ends the record.
            if (DataRealizacjiWyplaty != null && DataRealizacjiWyplaty != "")
                query.Append("\"" + DataRealizacjiWyplaty + "\"");
            else throw new TransferDataException("Nie podano daty realizacji wypłaty!!!");
            query.Append("\r\n");
            return query.ToString();
        }
    }
}
