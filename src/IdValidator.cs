/*
 * Static checks for PESEL (handed to PESELTool), NIP, 9- and 14-digit REGON, identity card numbers
 * and IBAN. NIP, REGON and IBAN catch parse errors and return false instead of throwing.
 */
using System;
using System.Text;
using System.Collections;

namespace Velletec.Library.Utils2
{
    /// <summary>
    /// Tworzy obiekt walidujący numery Personalne PESEL
    /// Uogólniony na klasę walidatora identyfikatorów
    /// </summary>
    public class IdValidator
    {
        /// <summary>
        /// Sprawdza numery Personalne PESEL, zwracając szczegółowy status błędu
        /// </summary>
        /// <param name="sPesel">Wartość do sprawdzenia</param>
        /// <returns>Status wartości</returns>
        public static PeselStatuses IsPESELDetailed(string sPesel)
        {
            PESELTool tool = new PESELTool(sPesel);
            return tool.Verify();
        }

        /// <summary>
        /// Sprawdza numery Personalne PESEL
        /// </summary>
        /// <param name="sPesel">Wartość do sprawdzenia</param>
        /// <returns>Status wartości</returns>
        public static bool IsPESEL(string sPesel)
        {
            // Only the Valid status counts; every other status gives false.
            PeselStatuses status = IsPESELDetailed(sPesel);

            if (status == PeselStatuses.Valid)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Sprawdza numery NIP - BRAK OBSŁUGI ZAGRANICZNEGO NIP!
        /// </summary>
        /// <param name="NIP">Wartość do sprawdzenia</param>
        /// <returns>Status wartości</returns>
        public static bool IsNIP(string NIP)
        {
            try
            {
                // Non-digits are dropped, so dashes and spaces are allowed, and exactly ten digits
                // must remain. The first nine are weighted and summed mod 11, and the result must
                // equal the tenth digit. A remainder of 10 can never match. For 123-456-32-18 the
                // sum is 118, and 118 mod 11 is 8, which matches the last digit.
                int[] kontrolna = new int[] { 6, 5, 7, 2, 3, 4, 5, 6, 7 };
                StringBuilder tempNIP = new StringBuilder();
                foreach (char c in NIP)
                {
                    if (Char.IsDigit(c))
                    {
                        tempNIP.Append(c.ToString());
                    }
                }
                if (tempNIP.Length != 10)
                    return false;

                byte ctrl = byte.Parse(tempNIP[9].ToString());
                int sum = 0;
                for (int i = 0; i < 9; i++)
                {
                    sum += kontrolna[i] * byte.Parse(tempNIP[i].ToString());
                }
                if ((sum % 11) == ctrl)
                    return true;
                else
                    return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Sprawdza numery REGON
        /// </summary>
        /// <param name="REGON">Wartość do sprawdzenia</param>
        /// <returns>Status wartości</returns>
        public static bool IsREGON(string REGON)
        {
            try
            {
                // Spaces are removed and the length picks the 9- or 14-digit check. A non-digit
                // makes byte.Parse throw, and null makes Replace throw; both end in false.
                string regon = REGON.Replace(" ", "");
                if (regon.Length == 9)
                    return isRegon9(regon);
                else if (regon.Length == 14)
                    return isRegon14(regon);
                else
                    return false;

            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The weighted sum of the first eight digits is taken mod 11 and then mod 10, so a
        /// remainder of 10 needs check digit 0. For 123456785 the sum is 192, 192 mod 11 is 5, and
        /// 5 matches the ninth digit.
        /// </summary>
        private static bool isRegon9(string regon9)
        {
            int[] kontrolna = new int[] { 8, 9, 2, 3, 4, 5, 6, 7 };
            byte validation = byte.Parse(regon9[8].ToString());
            int sum = 0;

            for (int i = 0; i < 8; i++)
            {
                sum += kontrolna[i] * byte.Parse(regon9[i].ToString());
            }

            if ((sum % 11) % 10 == validation)
                return true;
            else
                return false;
        }

        /// <summary>
        /// A 14-digit number is valid only if its first nine digits pass the 9-digit check and all
        /// thirteen digits also pass the second weighting.
        /// </summary>
        private static bool isRegon14(string regon14)
        {
            if (isRegon9(regon14.Substring(0, 9)))
            {
                int[] kontrolna = new int[] { 2, 4, 8, 5, 0, 9, 7, 3, 6, 1, 2, 4, 8 };
                byte validation = byte.Parse(regon14[13].ToString());
                int sum = 0;

                for (int i = 0; i < 13; i++)
                {
                    sum += kontrolna[i] * byte.Parse(regon14[i].ToString());
                }

                if ((sum % 11) % 10 == validation)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Sprawdza numery Dowodów Osobistych
        /// </summary>
        /// <param name="NrISeriaDowodu">Numer seri i dowodu</param>
        /// <returns>Status wartości</returns>
        public static bool IsDowod(string NrISeriaDowodu)
        {
            // Letters A–Z map to 10–35 and digits to their own values.
            Hashtable values = new Hashtable();
            values.Add('A', 10);
            values.Add('B', 11);
            values.Add('C', 12);
            values.Add('D', 13);
            values.Add('E', 14);
            values.Add('F', 15);
            values.Add('G', 16);
            values.Add('H', 17);
            values.Add('I', 18);
            values.Add('J', 19);
            values.Add('K', 20);
            values.Add('L', 21);
            values.Add('M', 22);
            values.Add('N', 23);
            values.Add('O', 24);
            values.Add('P', 25);
            values.Add('Q', 26);
            values.Add('R', 27);
            values.Add('S', 28);
            values.Add('T', 29);
            values.Add('U', 30);
            values.Add('V', 31);
            values.Add('W', 32);
            values.Add('X', 33);
            values.Add('Y', 34);
            values.Add('Z', 35);
            values.Add('0', 0);
            values.Add('1', 1);
            values.Add('2', 2);
            values.Add('3', 3);
            values.Add('4', 4);
            values.Add('5', 5);
            values.Add('6', 6);
            values.Add('7', 7);
            values.Add('8', 8);
            values.Add('9', 9);

            // The input must be three uppercase ASCII letters followed by six digits.
            if (NrISeriaDowodu.Length != 9)
                return false;

            for (int i = 0; i < 3; i++)
            {
                if (NrISeriaDowodu[i] < 'A' || NrISeriaDowodu[i] > 'Z')
                    return false;
            }
            for (int i = 3; i < 9; i++)
            {
                if (NrISeriaDowodu[i] < '0' || NrISeriaDowodu[i] > '9')
                    return false;
            }

            // The digit at index 3 is the check digit. It must equal the other eight values
            // weighted 7, 3, 1 in turn, mod 10. For ABA300000: 10×7 + 11×3 + 10 = 113, and 113 mod
            // 10 is 3, which matches.
            if ((int)values[NrISeriaDowodu[3]] ==
                ((int)values[NrISeriaDowodu[0]] * 7 +
                (int)values[NrISeriaDowodu[1]] * 3 +
                (int)values[NrISeriaDowodu[2]] +
                (int)values[NrISeriaDowodu[4]] * 7 +
                (int)values[NrISeriaDowodu[5]] * 3 +
                (int)values[NrISeriaDowodu[6]] +
                (int)values[NrISeriaDowodu[7]] * 7 +
                (int)values[NrISeriaDowodu[8]] * 3) % 10)
                return true;
            else
                return false;

        }

        /// <summary>
        /// Sprawdza numery IBAN
        /// </summary>
        /// <param name="IBAN">Numer IBAN</param>
        /// <returns>Status wartości</returns>
        public static bool IsIBAN(string IBAN)
        {
            if (IBAN == null)
                return false;

            try
            {
                IBAN = IBAN.Trim(); //  Usunięcie zbędnych spacji
                IBAN = IBAN.Replace("-", "");
                IBAN = IBAN.Replace(" ", "");
                // A 28-character IBAN has its two country letters and two check digits moved to
                // the end, each letter as its code minus 55. That turns P into 25 and L into 21.
                if (IBAN.Length == 28)
                {
                    string countryCode;
                    string checkDigits;

                    countryCode = IBAN.Substring(0, 2);
                    checkDigits = IBAN.Substring(2, 2);

                    IBAN = IBAN.Remove(0, 4) + (countryCode[0] - 55) + (countryCode[1] - 55) + checkDigits;
                }
                else if (IBAN.Length == 26)
                {
                    // A 26-character number is treated as check digits plus account. "2521" is
                    // what the branch above gives for the letters PL, followed by the check
                    // digits.
                    string checkDigits;

                    checkDigits = IBAN.Substring(0, 2);
                    IBAN = IBAN.Remove(0, 2) + "2521" + checkDigits;
                }
                else
                    return false;

                for (int i = 0; i < IBAN.Length; i++)
                {
                    if (!Char.IsDigit(IBAN[i]))
                        return false;
                }

                int mod = 0;

                // Mod 97 is worked out piecewise so each parsed number stays within int. The first
                // step takes nine digits. Each later step puts the previous remainder in front of
                // the next 8 digits (one-digit remainder) or 7 digits (two-digit remainder), so
                // every parse covers at most nine digits.
                for (int i = 0; i < IBAN.Length;)
                {
                    if (mod < 10)
                    {
                        if (i == 0)
                        {
                            mod = int.Parse(IBAN.Substring(0, 9)) % 97;
                            i += 9;
                        }
                        else
                        {
                            if (IBAN.Length >= i + 8)
                                mod = int.Parse(mod + IBAN.Substring(i, 8)) % 97;
                            else
                                mod = int.Parse(mod + IBAN.Substring(i, IBAN.Length - i)) % 97;
                            i += 8;

                        }
                    }
                    else if (mod >= 10)
                    {
                        if (IBAN.Length >= i + 7)
                            mod = int.Parse(mod + IBAN.Substring(i, 7)) % 97;
                        else
                            mod = int.Parse(mod + IBAN.Substring(i, IBAN.Length - i)) % 97;
                        i += 7;
                    }
                }

                // The IBAN mod-97 check passes only when the remainder is 1.
                if (mod == 1)
                    return true;
                else
                    return false;
            }
            catch (Exception)
            {
                return false;
            }

        }
    }
}
