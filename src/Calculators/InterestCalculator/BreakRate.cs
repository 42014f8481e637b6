using Velletec.Library.Utils2.Calculators.Common;
using System;

namespace Velletec.Library.Utils2.Calculators.InterestCalculator
{
    /// <summary>
    /// Przerwa od naliczania odsetek
    /// </summary>
    public class BreakRate : Rate
    {
        /// <summary>
        /// Przerwa od naliczania odsetek
        /// </summary>
        public BreakRate(DateTime dateFrom)
            : base(dateFrom, 0)
        {
        }
    }
}
