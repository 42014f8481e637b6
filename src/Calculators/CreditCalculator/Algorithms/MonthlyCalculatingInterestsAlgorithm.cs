/*
 * Fills each installment's interest as the balance before it times the per-period rate (the rate
 * divided by ConversionRate), rounded to cents. Capital amounts must already be set, because the
 * balance is reduced by them after each step.
 */
using System;
using System.Linq;
using Velletec.Library.Utils2.Calculators.Common;

namespace Velletec.Library.Utils2.Calculators.CreditCalculator.Algorithms
{
    [Algorithm(CalculateInterestsTypes.Monthly)]
    class MonthlyCalculatingInterestsAlgorithm : AbstractCalculatingAmountOfInterestAlgorithm
    {
        protected override void RunAlgorithm(CreditSchedule creditSchedule, Rates rates)
        {
            rates.ResetActualRate();

            decimal rest = creditSchedule.AmountOfCredit;
 
            foreach (var installment in creditSchedule.Installments.OrderBy(p => p.No))
            {
                rates.SetRateForDate(installment.Date);
                decimal actualRate = rates.ActualRate.Value / creditSchedule.ConversionRate.Value;

                // Example: a balance of 1000 and a per-period rate of 0.01 give 10.00.
                installment.AmountOfInterest = Math.Round(rest * actualRate, 2, MidpointRounding.AwayFromZero);

                rest -= installment.AmountOfCapital.Value;
            }
        }
    }
}
