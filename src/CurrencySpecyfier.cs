/*
 * Breaks amounts greedily into Polish notes and coins, from 200 zł down to 1 gr. Counts build up
 * over successive AddValue calls until Clear, and Value formats every nonzero count.
 */
using System.Text;

namespace Velletec.Library.Utils2
{
    /// <summary>
    /// Spizarnia monet i banknotów
    /// </summary>
    public class CurrencySpecyfier
    {
        /// <summary>
        /// Nominaly znane naszej Spizarni
        /// </summary>
        private decimal[] money = { 200, 100, 50, 20, 10, 5, 2, 1, 0.5m, 0.2m, 0.1m, 0.05m, 0.02m, 0.01m };
        /// <summary>
        /// Ilość monet i banknotów danego nominału
        /// </summary>
        private int[] count = new int[14];
        /// <summary>
        /// Wyczyść spizarnię
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < count.Length; i++)
                count[i] = 0;
        }
        /// <summary>
        /// Dodaj wartość do Spizarni
        /// </summary>
        /// <param name="val">Wartość do dodania</param>
        public void AddValue(decimal val)
        {
            try
            {
                // The amount is turned into grosze and truncated, so 0.019 counts as 1 gr. A zero
                // or negative amount adds nothing. An amount too large to count throws before any
                // count changes, and the catch swallows it.
                long temp = (long)(val * 100);

                for (int i = 0; i < money.Length; i++)
                {
                    if (temp > 0)
                    {
                        int comp = (int)(money[i] * 100);
                        // Greedy split: 387.45 gives one each of 200, 100, 50, 20, 10, 5 and 2 zł,
                        // then 2×20 gr and 1×5 gr.
                        if (temp / comp > 0)
                        {
                            count[i] += checked((int)(temp / comp));
                            temp = temp % comp;
                        }
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Zwraca ilość i wartości monet i banknotów
        /// </summary>
        public string Value
        {
            get
            {
                StringBuilder str = new StringBuilder();
                for (int i = 0; i < count.Length; i++)
                {
                    if (count[i] > 0)
                    {
                        if (str.Length > 0)
                            str.Append(", ");
                        str.Append(count[i] + "x");
                        // Values of at least 1 are printed in zł, smaller ones in gr, for example
                        // "2x20 gr".
                        if (money[i] >= 1)
                            str.Append(((int)money[i]) + " zł");
                        else
                            str.Append(((int)(money[i] * 100)) + " gr");
                    }
                }
                return str.ToString();
            }
        }
    }
}
