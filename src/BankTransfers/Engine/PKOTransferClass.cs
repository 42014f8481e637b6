/*
 * Turns one data row plus shared sender details into a single comma-separated transfer record.
 * CreateTransfer must run first: it pushes each raw value through the validating property setters
 * on this instance, which clean account numbers, round the amount, and split counterparty data and
 * title into four lines of up to 35 characters. ToString then reads those members back in a fixed
 * column order and throws TransferDataException at the first required value that is missing or too
 * long. Read-only fields supply fixed codes for the remaining columns, and the record ends with
 * CRLF.
 */
using System;
using System.Text;
using System.Data;
using System.Collections;

namespace Velletec.Library.Utils2.BankTransfers.Engine
{
    class PKOTransferClass : MoneyTransferClass
    {
        /// <summary>
        /// These defaults have no setters, so every record carries them unchanged. ToString still
        /// checks their lengths: KodWaluty up to 6, RodzajOperacji and TypOperacji up to 2,
        /// SymbolKsięgowyWn exactly 3, and KrajBanku up to 6. Editing one of them to a longer value
        /// makes every ToString call throw.
        /// </summary>
        private string mKodWaluty = "111";
        private string mRodzajOperacji = "1";
        private string mTypOperacji = "1";
        private string mStatus = "1";
        protected string mDataPlatnosci;
        private string mKrajBanku = "616";
        private string mSymbolKsięgowyWn = "593";
        private string mZablokowany = "0";
        private string mObciazenie = "0";
        private string mUznanie = "1";
        private string mPrzeglad = "0";
        private string mKodKontrahenta;
        /// <summary>
        /// Four null slots by default; CreateTransfer replaces both arrays with the four-slot
        /// arrays from podzielNaLinie, and ToString reads indexes 0 to 3.
        /// </summary>
        private string[] mTabelaKontrahent = new string[4];
        private string[] mTabelaTytul = new string[4];
        public string KodWaluty { get { return mKodWaluty; } }
        public string RodzajOperacji { get { return mRodzajOperacji; } }
        public string TypOperacji { get { return mTypOperacji; } }
        public string Status { get { return mStatus; } }
        public string KrajBanku { get { return mKrajBanku; } }
        public string SymbolKsięgowyWn { get { return mSymbolKsięgowyWn; } }
        public string Zablokowany { get { return mZablokowany; } }
        public string Obciazenie { get { return mObciazenie; } }
        public string Uznanie { get { return mUznanie; } }
        public string Przeglad { get { return mPrzeglad; } }

        public PKOTransferClass()
        {
        }
        public override string NumerRachunkuKontrahenta
        {
            get
            {
                return mNumerRachunkuKontrahenta;
            }
            set
            {
                // Trims the value and removes every dash and space before validating, so grouped
                // input reduces to bare characters. The exception message quotes the value as
                // given, not the cleaned one.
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
                        // Replace removes every "PL", so the length test passes only when the 28
                        // characters contain exactly one "PL". For example, "PL" followed by 26
                        // digits is stored as just those 26 digits.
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
                // Same cleaning and length rules as NumerRachunkuKontrahenta, with the sender's
                // error message.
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
                // Only the length is checked, so any 8 characters are accepted. A null value fails
                // on value.Length with NullReferenceException rather than TransferDataException.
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
        public virtual string DataPlatnosci
        {
            get
            {
                return mDataPlatnosci;
            }
            set
            {
                // Only the length is checked, so any 8 characters pass; ToString writes the value
                // verbatim as field 7.
                if (value.Length == 8)
                    mDataPlatnosci = value;
                else
                    throw new TransferDataException("Błędny format daty.\nPodana data: " + value + "\n Poprawny format to RRRRMMDD");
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
                // Shorter arrays are accepted here, but ToString reads indexes 0 to 3, so the
                // array needs four slots; null slots are allowed.
                if (value.Length <= 4)
                    mTabelaKontrahent = value;
                else
                    throw new TransferDataException(" Błąd przy zapisywaniu kontrahenta.\n  Zbyt duża tabela danych. ");
            }
        }
        public string[] TabelaTytul
        {
            get
            {
                return mTabelaTytul;
            }
            set
            {
                if (value.Length <= 4)
                    mTabelaTytul = value;
                else
                    throw new TransferDataException(" Błąd przy zapisywaniu tytułu.\n Zbyt duża tabela danych. ");
            }
        }

        public string KodKontrahenta { get { return mKodKontrahenta; } set { mKodKontrahenta = value; } }

        public override string Kwota
        {
            get
            {
                return mKwota;
            }
            set
            {
                // The 14-character limit applies to the raw input before parsing. decimal.Parse
                // and ToString both use the current culture, and the Replace turns a decimal comma
                // into a dot, so "1234,5" under a comma culture becomes "1234.5". Decimal.Round
                // rounds half to even (2.345 to 2.34, 2.355 to 2.36) and does not pad, so "5"
                // stays "5".
                if (value.Length <= 14)
                {
                    try
                    {
                        decimal kwota = decimal.Parse(value);
                        mKwota = Decimal.Round(kwota, 2).ToString().Replace(",", ".");
                    }
                    catch (Exception ex)
                    {
                        // Parse failures such as FormatException or OverflowException are
                        // rewrapped, with the original message appended directly after the text.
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
            // Line breaks, tabs, pipes and commas become spaces. Commas must go because ToString
            // separates columns with commas, so a comma left in a title line would shift every
            // later field.
            string temp = strumienWejsciowy.Replace("\r\n", " ").Replace("\t", " ").Replace("\n", " ").Replace("|", " ").Replace(",", " ").Trim();
            // wskSluzacy indexes the output slot. wskPoz is the read position that
            // ZnajdzLinieOkreslonejDlugosci advances through temp, and this loop treats -1 as the
            // text being used up.
            int wskSluzacy = 0, wskPoz = 0;
            while (wskSluzacy < rozmiarTabeli)
            {

                // Once wskPoz is -1 the method returns early and the remaining slots stay null,
                // which ToString writes as empty title fields.
                if (wskPoz != -1)
                {
                    tablica[wskSluzacy] = BankTransferGeneratorEngine.ZnajdzLinieOkreslonejDlugosci(temp, ref wskPoz, dlugoscLinii);
                    // At the last slot, leftover text (wskPoz not -1) is dropped when czyObciac is
                    // true and otherwise throws. CreateTransfer passes true in both of its calls.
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
            // Reached only when rozmiarTabeli is 0, because the loop body then never runs; a
            // negative size already fails when the array is created.
            throw new TransferDataException("Błąd przy parsowaniu tekstu. Tekst:\n" + strumienWejsciowy);
        }

        /// <summary>
        /// Takes the first character of the trimmed text and the character after its first space.
        /// "Alpha Beta" gives "AB", "Alpha" gives "A", and "Alpha  Beta" with two spaces gives "A
        /// ". Because the text is trimmed, a space is never the last character, so the index after
        /// it stays in range. Empty or blank input gives a single space, which still passes the
        /// non-empty check in ToString.
        /// </summary>
        protected string pobierzInicjały(string strumienWejsciowy)
        {
            string inicjały = "";
            string temp = strumienWejsciowy.Trim();
            if (temp.Length > 0)
            {
                inicjały += temp[0];
                if (temp.IndexOf(" ") != -1)
                {
                    inicjały += temp[temp.IndexOf(" ") + 1];
                }
            }
            else { inicjały = " "; }
            return inicjały;
        }
        /// <summary>
        /// Fills this instance from one row and the shared additionalInfo table, then returns the
        /// same object, so a second call on one instance overwrites the first row. Every assignment
        /// goes through a validating setter and can throw TransferDataException. A missing
        /// Hashtable key yields null, and calling ToString on that null throws
        /// NullReferenceException. The keys spelled "numerRachunkuZlewceniodawcy" and
        /// "numerOddziałuZlewceniodawcy" must match the caller's spelling exactly.
        /// </summary>
        public override MoneyTransferClass CreateTransfer(DataRow dr, Hashtable additionalInfo)
        {
            NumerRachunkuZleceniodawcy = additionalInfo["numerRachunkuZlewceniodawcy"].ToString();
            // The IBAN test runs on the raw text again, not on the cleaned value stored just
            // above. When it fails, the 8-character branch number comes from a separate key
            // instead of being extracted from the account.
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
            DataPlatnosci = additionalInfo["dataPlatnosci"].ToString();
            Kwota = dr["kwota"].ToString();
            // Both texts are split into four lines of up to 35 characters with truncation allowed,
            // so overlong input is cut rather than rejected.
            TabelaKontrahent = podzielNaLinie(dr["daneKontrahenta"].ToString(), 4, 35, true);
            TabelaTytul = podzielNaLinie(dr["tytul"].ToString(), 4, 35, true);
            // The initials come from the raw counterparty text, where commas are still present, so
            // "Alpha,Beta" yields just "A".
            KodKontrahenta = pobierzInicjały(dr["daneKontrahenta"].ToString());
            return this;
        }

        /// <summary>
        /// Checks run in output order, so the first missing or oversized value stops the build and
        /// nothing is returned. Calling this before CreateTransfer throws at the sender account.
        /// </summary>
        public override string ToString()
        {
            StringBuilder query = new StringBuilder();
            // The two leading commas leave fields 1 and 2 empty, so the sender account is field 3,
            // followed by counterparty account, amount, currency, date, operation kind, operation
            // type and the Wn symbol in fields 4 to 10.
            query.Append(',');
            query.Append(',');
            if (NumerRachunkuZleceniodawcy != null && NumerRachunkuZleceniodawcy != "")
                query.Append(NumerRachunkuZleceniodawcy);
            else throw new TransferDataException("Nie podano numeru rachunku zleceniodawcy!!!");
            query.Append(',');
            if (NumerRachunkuKontrahenta != null && NumerRachunkuKontrahenta != "")
                query.Append(NumerRachunkuKontrahenta);
            else throw new TransferDataException("Nie podano numeru rachunku kontrahenta!!!");
            query.Append(',');
            if (Kwota != null && Kwota != "")
                query.Append(Kwota);
            else throw new TransferDataException("Nie podano kwoty przelewu!!!");
            query.Append(',');
            if (KodWaluty != null && KodWaluty != "")
            {
                if (KodWaluty.Length <= 6)
                    query.Append(KodWaluty);
                else
                    throw new TransferDataException("Nieprawidłowy kod waluty.\nPodany numer: " + KodWaluty);
            }
            else
                throw new TransferDataException("Nieprawidłowy kod waluty.\nPodany numer: " + KodWaluty);
            query.Append(',');
            if (DataPlatnosci != null && DataPlatnosci != "")
                query.Append(DataPlatnosci);
            else throw new TransferDataException("Nie podano daty płatności!!!");
            query.Append(',');
            if (RodzajOperacji != null && RodzajOperacji != "")
            {
                if (RodzajOperacji.Length <= 2)
                    query.Append(RodzajOperacji);
                else
                    throw new TransferDataException("Nieprawidłowy rodzaj operacji.\nPodany numer: " + KodWaluty);
            }
            else
                throw new TransferDataException("Nieprawidłowy rodzaj operacji.\nPodany numer: " + KodWaluty);
            query.Append(',');
            if (TypOperacji != null && TypOperacji != "")
            {
                if (TypOperacji.Length <= 2)
                    query.Append(TypOperacji);
                else
                    throw new TransferDataException("Nieprawidłowy typ operacji.\nPodany numer: " + KodWaluty);
            }
            else
                throw new TransferDataException("Nieprawidłowy typ operacji.\nPodany numer: " + KodWaluty);
            query.Append(',');
            if (SymbolKsięgowyWn != null && SymbolKsięgowyWn != "")
            {
                if (SymbolKsięgowyWn.Length == 3)
                    query.Append(SymbolKsięgowyWn);
                else
                    throw new TransferDataException("Nieprawidłowy symbol księgowy Wn.\nPodany numer: " + KodWaluty);
            }
            else
                throw new TransferDataException("Nieprawidłowy symbol księgowy Wn.\nPodany numer: " + KodWaluty);
            // This comma closes field 10 and the next one leaves field 11 empty; the four title
            // lines then fill fields 12 to 15.
            query.Append(',');
            query.Append(',');
            // A null title slot still gets its separator and so becomes an empty field; the length
            // is checked before Trim.
            if (TabelaTytul[0] != null)
            {
                if (TabelaTytul[0].Length <= 35)
                {
                    query.Append(TabelaTytul[0].Trim());
                }
                else
                    throw new TransferDataException("Nieprawidłowa długość pierwszej części tytułu. ");
            }
            query.Append(',');
            if (TabelaTytul[1] != null)
            {
                if (TabelaTytul[1].Length <= 35)
                {
                    query.Append(TabelaTytul[1].Trim());
                }
                else
                    throw new TransferDataException("Nieprawidłowa długość drugiej części tytułu. ");
            }
            query.Append(',');
            if (TabelaTytul[2] != null)
            {
                if (TabelaTytul[2].Length <= 35)
                {
                    query.Append(TabelaTytul[2].Trim());
                }
                else
                    throw new TransferDataException("Nieprawidłowa długość trzeciej części tytułu. ");
            }
            query.Append(',');
            if (TabelaTytul[3] != null)
            {
                if (TabelaTytul[3].Length <= 35)
                {
                    query.Append(TabelaTytul[3].Trim());
                }
                else
                    throw new TransferDataException("Nieprawidłowa długość czwartej części tytułu. ");
            }
            // Closes field 15 and leaves fields 16 and 17 empty, which puts Status in field 18.
            query.Append(',');
            query.Append(',');
            query.Append(',');
            if (Status != null && Status != "")
            {
                if (Status.Length <= 2)
                    query.Append(Status);
                else
                    throw new TransferDataException("Nieprawidłowy status operacji.\nPodany status: " + Status);
            }
            else
                throw new TransferDataException("Nieprawidłowy status operacji.\nPodany ststus: " + Status);
            query.Append(',');
            /*Puste pola*/
            query.Append(',');
            query.Append(',');
            query.Append(',');
            query.Append(',');
            query.Append(',');
            query.Append(',');
            query.Append(',');
            query.Append(',');
            query.Append(',');
            query.Append(',');
            query.Append(',');
            query.Append(',');
            query.Append(',');
            query.Append(',');
            query.Append(',');
            query.Append(',');
            query.Append(',');
            query.Append(',');
            query.Append(',');
            query.Append(',');
            query.Append(',');
            query.Append(',');
            query.Append(',');
            query.Append(',');
            // NRBKontrahenta and KrajBanku are each written twice, as fields 43 to 46, followed by
            // the currency again in field 47.
            if (NRBKontrahenta != null && NRBKontrahenta != "")
                query.Append(NRBKontrahenta);
            else throw new TransferDataException("Nie podano numeru oddziału kontrahenta!!!");
            query.Append(',');
            if (KrajBanku != null && KrajBanku != "")
            {
                if (KrajBanku.Length <= 6)
                    query.Append(KrajBanku);
                else
                    throw new TransferDataException("Nieprawidłowy kod kraju banku.\nPodany kod: " + KrajBanku);
            }
            else
                throw new TransferDataException("Nieprawidłowy kod kraju banku.\nPodany kod: " + KrajBanku);
            query.Append(',');
            if (NRBKontrahenta != null && NRBKontrahenta != "")
                query.Append(NRBKontrahenta);
            else throw new TransferDataException("Nie podano numeru oddziału kontrahenta!!!");
            query.Append(',');
            if (KrajBanku != null && KrajBanku != "")
            {
                if (KrajBanku.Length <= 6)
                    query.Append(KrajBanku);
                else
                    throw new TransferDataException("Nieprawidłowy kod kraju banku dla obsługi.\nPodany kod: " + KrajBanku);
            }
            else
                throw new TransferDataException("Nieprawidłowy kod kraju banku dla obsługi.\nPodany kod: " + KrajBanku);
            query.Append(',');
            if (KodWaluty != null && KodWaluty != "")
            {
                if (KodWaluty.Length <= 6)
                    query.Append(KodWaluty);
                else
                    throw new TransferDataException("Nieprawidłowy kod waluty.\nPodany numer: " + KodWaluty);
            }
            else
                throw new TransferDataException("Nieprawidłowy kod waluty.\nPodany numer: " + KodWaluty);
            query.Append(',');
            // Fields 48 to 51 carry the fixed flag values, and field 52 carries the initials from
            // pobierzInicjały.
            if (Zablokowany != null && Zablokowany != "")
                query.Append(Zablokowany);
            else throw new TransferDataException("Nie podano czy zablokowany.");
            query.Append(',');
            if (Obciazenie != null && Obciazenie != "")
                query.Append(Obciazenie);
            else throw new TransferDataException("Nie podano czy obciążenie.");
            query.Append(',');
            if (Uznanie != null && Uznanie != "")
                query.Append(Uznanie);
            else throw new TransferDataException("Nie podano czy uznanie.");
            query.Append(',');
            if (Przeglad != null && Przeglad != "")
                query.Append(Przeglad);
            else throw new TransferDataException("Nie podano czy przegląd.");
            query.Append(',');
            if (KodKontrahenta != null && KodKontrahenta != "")
                query.Append(KodKontrahenta);
            else throw new TransferDataException("Nie podano kodu adresata.");
            query.Append(',');
            // Unlike the title lines, each counterparty line brings its own trailing comma, and a
            // null slot writes nothing. With all four lines present the record ends in a comma
            // before CRLF; with fewer lines present the record simply has fewer fields.
            if (TabelaKontrahent[0] != null)
            {
                if (TabelaKontrahent[0].Length <= 35)
                {
                    query.Append(TabelaKontrahent[0].Trim());
                    query.Append(',');
                }
                else
                    throw new TransferDataException("Nieprawidłowa długość pierwszej części danych Kontrahenta. ");
            }
            if (TabelaKontrahent[1] != null)
            {
                if (TabelaKontrahent[1].Length <= 35)
                {
                    query.Append(TabelaKontrahent[1].Trim());
                    query.Append(',');
                }
                else
                    throw new TransferDataException("Nieprawidłowa długość drugiej części danych Kontrahenta. ");
            }
            if (TabelaKontrahent[2] != null)
            {
                if (TabelaKontrahent[2].Length <= 35)
                {
                    query.Append(TabelaKontrahent[2].Trim());
                    query.Append(',');
                }
                else
                    throw new TransferDataException("Nieprawidłowa długość trzeciej części danych Kontrahenta. ");
            }
            if (TabelaKontrahent[3] != null)
            {
                if (TabelaKontrahent[3].Length <= 35)
                {
                    query.Append(TabelaKontrahent[3].Trim());
                    query.Append(',');
                }
                else
                    throw new TransferDataException("Nieprawidłowa długość czwartej części danych Kontrahenta. ");
            }
            query.Append("\r\n");
            return query.ToString();
        }
    }
}
