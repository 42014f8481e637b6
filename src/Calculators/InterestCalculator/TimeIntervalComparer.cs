/*
 * Orders interest-change periods by start date and then by end date, using TimeInterval's nullable
 * date comparison.
 */
using Velletec.Library.Utils2.Calculators.Common;
using System.Collections.Generic;

namespace Velletec.Library.Utils2.Calculators.InterestCalculator
{
    internal class TimeIntervalComparer : IComparer<ChangeOfInterestCalculation>
    {
        public int Compare(ChangeOfInterestCalculation x, ChangeOfInterestCalculation y)
        {
            int compare = TimeInterval.CompareNullalbeDateTime(x.From, y.From);

            if(compare == 0)
            {
                // Ties on the start are broken by the end, so the period that ends earlier comes
                // first.
                compare = TimeInterval.CompareNullalbeDateTime(x.To, y.To);
            }

            return compare;
        }
    }
}
