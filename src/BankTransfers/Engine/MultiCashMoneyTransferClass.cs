/*
 * Adds MultiCash-style validation and text formatting on top of the base transfer record. Most
 * setters check a length or an allowed value and throw TransferDataException, which the generator
 * records per row. The free-text setters turn input into a quoted string of up to four
 * 35-character lines separated by '|'. The base branch-number properties are routed to the NRB
 * properties, so both names share one field and one check, while concrete subclasses still supply
 * CreateTransfer.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;

namespace Velletec.Library.Utils2.BankTransfers.Engine
{
    abstract class MultiCashMoneyTransferClass : MoneyTransferClass
    {
        #region dodatkowe wlasciwosci charakterystyczne dla formatu MultiCash
        protected string mTypPolecenia;
        protected string mDataPlatnosci;
        protected string mKlasyfikacjaPolecenia;

        #endregion
        /// <summary>
        /// Re-declared abstract, so every concrete MultiCash format must implement its own
        /// row-to-record conversion.
        /// </summary>
        public override abstract MoneyTransferClass CreateTransfer(DataRow dr, Hashtable additionalInfo);

        #region Properties

	    public virtual string TypPolecenia { 
		    get { return this.mTypPolecenia; } 
		    // Only the two codes 110 and 120 are accepted; anything else throws.
		    set { if(value=="110" || value=="120")this.mTypPolecenia = value; else throw new TransferDataException("Błędny typ polecenia.\nPodany typ: "+value); }
	    }

	    public virtual string DataPlatnosci { 
		    get { return this.mDataPlatnosci; }
            // Checks only that the length is 8, matching yyyyMMdd; the content itself is not
            // parsed. A null value fails at Length with NullReferenceException rather than
            // TransferDataException.
            set { if (value.Length == 8) this.mDataPlatnosci = value; else throw new TransferDataException("Błędny format daty.\nPodana data: " + value + "\n Poprawny format to RRRRMMDD"); }
	    }

	    /// <summary>
	    /// Backed by the base branch field, so NumerOddzialuZleceniodawcy reads the same value;
	    /// exactly 8 characters are required.
	    /// </summary>
	    public virtual string NRBZleceniodawcy 
        { 
		    get { return this.mNumerOddzialuZleceniodawcy; }
            set { if (value.Length == 8) { this.mNumerOddzialuZleceniodawcy = value; } else throw new TransferDataException("Nieprawidłowa długość numeru oddziału banku zleceniodawcy.\nPodany numer: "+value); }
	    }

	    public virtual string NRBKontrahenta 
        { 
		    get { return this.mNumerOddzialuKontrahenta; }
            set { if (value.Length == 8) { this.mNumerOddzialuKontrahenta = value; } else throw new TransferDataException("Nieprawidłowa długość numeru oddziału banku kontrahenta.\nPodany numer: " + value); }
	    }

        public virtual string KlasyfikacjaPolecenia 
        {
            get { return this.mKlasyfikacjaPolecenia; }
            // Exactly two characters are required.
            set { if (value.Length == 2) this.mKlasyfikacjaPolecenia = value; else throw new TransferDataException("Nieprawidłowa długość numeru klasyfikacji polecenia.\nPodany numer: " + value); }
	    }

        public override string Tytul
        {
            get { return mTytul; }
            set 
            {
                try
                {
                    // The stored value is the quoted, '|'-separated form, not the original text;
                    // failures are rethrown with a prefix naming the field.
                    this.mTytul = parseMultiCashStringDescription(value);
                }
                catch (TransferDataException ex)
                {                    
                    throw new TransferDataException(" Nieprawidłowo określone szczegóły płatności. "+ex.Message);
                }
            }
        }
        

        public override string Kwota
        {
            get { return mKwota; }
            set 
            {
                // Allows up to 15 characters. The error message inserts a comma before the last
                // two digits, so the 16-digit value 1234567890123456 is shown as 12345678901234,56
                // zł; Insert cannot go out of range here because the value is longer than 15.
                if (value.Length <= 15) this.mKwota = value;
                else throw new TransferDataException("Kwota przekracza dopuszczalną wielkość.\nPodana kwota: " + value.Insert(value.Length - 2, ",") + " zł");
            }
        }

        public override string DaneKontrahenta
        {
            get { return mDaneKontrahenta; }
            set 
            {
                try
                {
                    this.mDaneKontrahenta = parseMultiCashStringDescription(value);
                }
                catch (TransferDataException ex)
                {
                    throw new TransferDataException(" Nieprawidłowo określone dane kontrahenta. " + ex.Message);
                }
            }
        }

        public override string DaneZleceniodawcy
        {
            get { return mDaneZleceniodawcy; }
            set 
            {
                try
                {
                    this.mDaneZleceniodawcy = parseMultiCashStringDescription(value);
                }
                catch (TransferDataException ex)
                {
                    throw new TransferDataException(" Nieprawidłowo określone dane zleceniodawcy. " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Delegates to NRBKontrahenta so the 8-character rule applies under either property name.
        /// </summary>
        public override string NumerOddzialuKontrahenta
        {
            get
            {
                return NRBKontrahenta;
            }
            set
            {
                NRBKontrahenta = value;
            }
        }

        public override string NumerOddzialuZleceniodawcy
        {
            get
            {
                return NRBZleceniodawcy;
            }
            set
            {
                NRBZleceniodawcy = value;
            }
        }

        public override string NumerRachunkuKontrahenta
        {
            get { return mNumerRachunkuKontrahenta; }
            set 
            {
                // Allows up to 34 characters, the maximum IBAN length; shorter values are stored
                // unchanged.
                if (value.Length <= 34) this.mNumerRachunkuKontrahenta = value; else throw new TransferDataException("Nieprawidłowa długość numeru rachunku kontrahenta " + value);
            }
        }

        public override string NumerRachunkuZleceniodawcy
        {
            get { return mNumerRachunkuZleceniodawcy; }
            set 
            {
                if (value.Length <= 34) this.mNumerRachunkuZleceniodawcy = value; else throw new TransferDataException("Nieprawidłowa długość numeru rachunku zleceniodawcy " + value);
            }
        }
	    #endregion

                /// <summary>
        /// Metoda szuka w stringu wejściowym podstringa mającego określoną przez tą metodę dlgugość 
        /// lub linii o mniejszej dłigości ale kończącej się spacją (z wcięciem o 1 znak)
        /// W efekcie w parametrze pozycjaPoczatkowa metoda zwraca indeks elementu stringa od którego należy wyszukiwać następnego podstringa 
        /// o dlugości równej podanej w argumencie
        /// </summary>
        /// <param name="sourceString">String do wyszukiania</param>
        /// <param name="startIndex">Indeks sprawdzenia stringa </param>
        /// <returns>String jako fragment sourceString</returns>
        protected string znajdzLinie35(string sourceString, ref int startIndex)
        {
            // Returns the next chunk of at most 35 characters from startIndex and moves startIndex
            // past it; -1 means the text is exhausted. Example: a 50-character text with its last
            // reachable space at index 30 returns characters 0-29 and sets startIndex to 31,
            // dropping the space; the next call sees 50 <= 35+31 and returns the remaining 19
            // characters with startIndex -1.
            int searchLength = 35;
            if (sourceString == null)
            {
                return null;
            }
            if (sourceString == "")
            {
                startIndex = -1;
                return "";
            }

            string result;
            // The rest of the text fits in one line, so all of it is returned and the end is
            // signalled.
            if ((sourceString.Length <= (searchLength + startIndex)))
            {
                result = sourceString.Substring(startIndex, sourceString.Length - startIndex);
                startIndex = -1;
                return result;
            }

            // Searches backwards from index startIndex+35 over 35 characters for a break point;
            // that index exists because this branch runs only when the text is longer than
            // startIndex+35.
            int lastSpacePosition = sourceString.LastIndexOf(" ", startIndex + searchLength, searchLength);
            if (lastSpacePosition == -1)
            {
                // With no space found the text is hard-cut at 35 characters, so a long word is
                // split across two lines.
                result = sourceString.Substring(startIndex, searchLength);
                startIndex = startIndex + searchLength;
                return result;
            }

            result = sourceString.Substring(startIndex, lastSpacePosition - startIndex);
            startIndex = lastSpacePosition + 1;

            return result;
        }

        /// <summary>
        /// The default overload truncates overflowing text instead of failing.
        /// </summary>
        protected string parseMultiCashStringDescription(string sourceString)
        {
            return parseMultiCashStringDescription(sourceString, true);
        }

        /// <summary>
        /// Metoda obcinająca stringa wejściowego do 35-znakowej reprezentacji multicashowej.
        /// </summary>
        /// <param name="sourceString">Tekst wejściowy musi byc w postaci 140 - znakowej (nie więcej niż 4 linie x 35 znaków/linie)</param>
        /// <param name="czyObciac">Opcjonalny argument czy tekst na wyjściu ma zostać obcięty do 4 linii 35 znakowych</param>
        /// <returns>String sformatowany i obcięty według normy multicashowej z cudzysłowami.</returns>
        protected string parseMultiCashStringDescription(string sourceString, bool czyObciac)
        {
            // Line breaks, tabs and '|' become spaces because '|' is the output line separator;
            // sourceString must not be null.
            string text = sourceString.Replace("\r\n", " ").Replace("\t", " ").Replace("\n", " ").Replace("|", " ").Trim();
            var stringBuilder = new StringBuilder();
            stringBuilder.Append("\"");
            for (int line = 1, startIndex = 0; line < 5; line++)
            {
                stringBuilder.Append(znajdzLinie35(text, ref startIndex));

                if (line < 4)
                {
                    if (startIndex == -1)
                    {
                        stringBuilder.Append("\"");
                        return stringBuilder.ToString();
                    }
                    stringBuilder.Append("|");
                }
                else if (line == 4)
                {
                    if (startIndex != -1 && !czyObciac)
                    {
                        throw new TransferDataException("Nie osiagnieto końca parsowanego tekstu i nie zezwolono na jego obcięcie.\nTekst:\n" + sourceString);
                    }
                    stringBuilder.Append("\"");
                    return stringBuilder.ToString();
                }
            }

            throw new TransferDataException("Błąd przy parsowaniu tekstu. Tekst:\n" + sourceString);
        }
    }
}
