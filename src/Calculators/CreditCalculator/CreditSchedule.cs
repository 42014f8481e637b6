/*
 * Holds one credit calculation: the amount, the chosen algorithm types, and the installments the
 * algorithms fill in. Total interest and total cost are computed from the installments each time
 * they are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Velletec.Library.Utils2.Calculators.CreditCalculator
{
    public class CreditSchedule : IDisposable
    {
        public CreditSchedule(decimal amountOfCredit, CapitalizationTypes capitalizationType, InstallmentTypes installmentType, CalculateInterestsTypes calculateInterestsTypes)
        {
            this.AmountOfCredit = amountOfCredit;
            CapitalizationType = capitalizationType;   
            InstallmentType = installmentType;
            CalculateInterestsTypes = calculateInterestsTypes;

            this.Installments = new List<Installment>();
        }

        public List<Installment> Installments { get; private set; }

        /// <summary>
        /// Kwota kredytu
        /// </summary>
        public decimal AmountOfCredit { get; private set; }     
  
        /// <summary>
        /// Wartość odsetek
        /// </summary>
        public decimal AmountOfInterest
        {
            get 
            {
                // Installments with no interest yet count as 0, so this is 0 before the interest
                // stage runs.
                return Installments.Sum(p => p.AmountOfInterest ?? 0);
            }
        }

        /// <summary>
        /// Periods per year, set by the installment-creating stage. The capital and interest stages
        /// divide the rate by it to get a per-period rate.
        /// </summary>
        internal decimal? ConversionRate { get; set; }

        public decimal CostOfCredit
        {
            get
            {
                return AmountOfCredit + AmountOfInterest;
            }
        }

        public CapitalizationTypes CapitalizationType { get; private set; }

        public InstallmentTypes InstallmentType { get; private set; }

        public CalculateInterestsTypes CalculateInterestsTypes { get; private set; }

        #region IDisposable Members

        /// <summary>
        /// Empties and drops the installment list; afterwards Installments is null.
        /// </summary>
        public void Dispose()
        {
            if (Installments != null)
            {
                Installments.Clear();
                Installments = null;
            }
        }

        #endregion
    }
}
