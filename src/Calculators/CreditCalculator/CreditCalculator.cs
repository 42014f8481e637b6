/*
 * Builds a credit repayment schedule by running three algorithm stages chosen by type values. The
 * first creates the dated installments and sets the conversion rate, the second assigns each
 * installment's capital, and the third computes interest from the remaining balance. The
 * calculator holds the interest rates and passes them to the last two stages, so one of the
 * Initialize overloads has to be called before Calculate or Recalculate. ResetRates and Dispose
 * both dispose the held Rates and clear it.
 */
using System;
using System.Collections.Generic;
using Velletec.Library.Utils2.Calculators.Common;
using Velletec.Library.Utils2.Calculators.CreditCalculator.Algorithms;

namespace Velletec.Library.Utils2.Calculators.CreditCalculator
{
    /// <summary>
    /// Kalkulator kredytu
    /// </summary>
    public class CreditCalculator : IDisposable
    {
        Rates Rates { get; set; }

        /// <summary>
        /// Stores the caller's instance as it is, so ResetRates or Dispose on the calculator will
        /// dispose that same object.
        /// </summary>
        public void Initialize(Rates rates)
        {
            if(rates == null)
            {
                throw new ArgumentNullException("rates");
            }

            if(rates.Count == 0)
            {
                throw new ArgumentException("Brak podanych stop oprocentowania");
            }

            Rates = rates;
        }

        public void Initialize(List<Rate> rates)
        {
            if(rates == null)
            {
                throw new ArgumentNullException("rates");
            }

            if(rates.Count == 0)
            {
                throw new ArgumentException("Brak podanych stop oprocentowania");
            }

            // Wraps the list in a new Rates object that the calculator creates itself.
            Rates = new Rates();
            Rates.AddRates(rates);
        }

        public void ResetRates()
        {
            if(Rates != null)
            {
                Rates.Dispose();
                Rates = null;
            }
        }

        /// <summary>
        /// Oblicza kredyt
        /// </summary>
        /// <param name="amountOfCredit">Kwota kredytu</param>
        /// <param name="startTime">Data podpisania umowy</param>
        /// <param name="durationInMonths">Długość kredytowania w miesiącach</param>
        /// <param name="capitalizationType">Kapitalizacja</param>
        /// <param name="installmentType">Typ raty</param>
        /// <param name="calculateInterestsTypes">Typ naliczania odsetek</param>
        public CreditSchedule Calculate(decimal amountOfCredit, DateTime startTime, int durationInMonths, CapitalizationTypes capitalizationType, InstallmentTypes installmentType, CalculateInterestsTypes calculateInterestsTypes)
        {
            CreditSchedule creditSchedule = new CreditSchedule(amountOfCredit, capitalizationType, installmentType, calculateInterestsTypes);

            // Order matters: capital needs the installments, and interest needs both the capital
            // amounts and the ConversionRate set when the installments are created.
            AbstractCreatingInstallmentsAlgorithm.GetAlgorithm(capitalizationType).CreatingInstallments(creditSchedule, startTime, durationInMonths);
            AbstractCalculatingAmountOfInstallmentsCapitalAlgorithm.GetAlgorithm(installmentType).CalculateAmountOfInstallmentsCapital(creditSchedule, Rates);
            AbstractCalculatingAmountOfInterestAlgorithm.GetAlgorithm(calculateInterestsTypes).CalculateInterests(creditSchedule, Rates);

            return creditSchedule;
        }

        /// <summary>
        /// Reruns capital and interest on an existing schedule without recreating the installments.
        /// Capital fixed by hand is kept and the rest is spread around it; afterwards every
        /// installment's Error is cleared.
        /// </summary>
        public void Recalculate(CreditSchedule creditSchedule)
        {
            AbstractCalculatingAmountOfInstallmentsCapitalAlgorithm.GetAlgorithm(creditSchedule.InstallmentType).CalculateAmountOfInstallmentsCapital(creditSchedule, Rates);
            AbstractCalculatingAmountOfInterestAlgorithm.GetAlgorithm(creditSchedule.CalculateInterestsTypes).CalculateInterests(creditSchedule, Rates);

            creditSchedule.Installments.ForEach(p => p.Error = null);
        }

        #region IDisposable Members

        public void Dispose()
        {
            if(Rates != null)
            {
                Rates.Dispose();
                Rates = null;
            }
        }

        #endregion
    }
}
