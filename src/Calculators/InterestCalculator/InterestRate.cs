/*
 * A Rate that also carries an optional MethodOfCalculating. The calculator applies it per day when
 * that is Daily and otherwise divides it by 365.
 */
using System;
using Velletec.Library.Utils2.Calculators.Common;

namespace Velletec.Library.Utils2.Calculators.InterestCalculator
{
    public class InterestRate : Rate
    {

        public InterestRate() { }

        /// <summary>
        /// Leaves the method null, which the calculator treats as an annual rate.
        /// </summary>
        public InterestRate(DateTime dateFrom, decimal value) : this(dateFrom, value, null) { }

        public InterestRate(Rate rate, MethodsOfCalculating methodOfCalculating) : this(rate.DateFrom, rate.Value, methodOfCalculating) { }

        public InterestRate(DateTime dateFrom, decimal value, MethodsOfCalculating? methodOfCalculating)
            : base(dateFrom, value)
        {
            MethodOfCalculating = methodOfCalculating;
        }

        public MethodsOfCalculating? MethodOfCalculating { get; set; }
    }
}
