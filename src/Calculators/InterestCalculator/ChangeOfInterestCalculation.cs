using Velletec.Library.Utils2.Calculators.Common;
using System;

namespace Velletec.Library.Utils2.Calculators.InterestCalculator
{
    /// <summary>
    /// Przerwa w naliczaniu odsetek, posiada okres czasu oraz wartość oprocentowania. Może być równa nominalnej wartości.
    /// </summary>
    public class ChangeOfInterestCalculation : TimeInterval
    {
        /// <summary>
        /// Pusty konstruktor używany przez mechanizm serializacji
        /// </summary>
        public ChangeOfInterestCalculation()
        {
        }

        /// <summary>
        /// Przerwa w naliczaniu odsetek, posiada okres czasu oraz wartość oprocentowania. Może być równa nominalnej wartości.
        /// </summary>
        /// <param name="from">Data od. Bierze udział w naliczaniu odsetek.</param>
        /// <param name="to">Data do. Bierze udział w naliczaniu odsetek.</param>
        public ChangeOfInterestCalculation(DateTime? from, DateTime? to, decimal value)
            : this(from, to, value, null)
        {
        }

        /// <summary>
        /// Przerwa w naliczaniu odsetek, posiada okres czasu oraz wartość oprocentowania. Może być równa nominalnej wartości.    
        /// </summary>
        /// <param name="from">Data od. Bierze udział w naliczaniu odsetek.</param>
        /// <param name="to">Data do. Bierze udział w naliczaniu odsetek.</param>
        public ChangeOfInterestCalculation(DateTime? from, DateTime? to, decimal value, MethodsOfCalculating? methodsOfCalculating)
            : base(from, to)
        {
            if (value < 0)
            {
                throw new ArgumentException("Value must be lower than 0", "value");
            }

            MethodsOfCalculating = methodsOfCalculating;
            Value = value;
        }

        public decimal Value { get; set; }

        /// <summary>
        /// Sposób naliczania odsetek
        /// </summary>
        public MethodsOfCalculating? MethodsOfCalculating { get; set; }
    }
}
