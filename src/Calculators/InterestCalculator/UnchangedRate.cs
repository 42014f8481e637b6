/*
 * A zero-valued marker Rate: while it is current in the change list, the calculator uses the base
 * interest rate instead.
 */
using System;
using Velletec.Library.Utils2.Calculators.Common;

namespace Velletec.Library.Utils2.Calculators.InterestCalculator
{

    public class UnchangedRate : Rate
    {

        public UnchangedRate(DateTime dateFrom) : base(dateFrom, 0) { }

    }
}
