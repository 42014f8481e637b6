/*
 * Works out each installment's interest by days. Every rate is first wrapped as a yearly
 * InterestRate. Installments are then walked in order of No while the remaining capital shrinks by
 * each installment's capital. Each installment's interest is charged on the remaining capital from
 * the day before its date to the day before the next installment's date.
 */
using System;
using System.Linq;
using Velletec.Library.Utils2.Calculators.Common;
using Velletec.Library.Utils2.Calculators.InterestCalculator;

namespace Velletec.Library.Utils2.Calculators.CreditCalculator.Algorithms
{
    internal class DailyCalculatingInterestsAlgorithm : AbstractCalculatingAmountOfInterestAlgorithm
    {
        protected override void RunAlgorithm(CreditSchedule creditSchedule, Rates rates)
        {
            rates.ResetActualRate();
            Decimal remainingCapital = creditSchedule.AmountOfCredit;

            Rates yearlyInterestRates = new Rates();
            foreach (Rate rate in rates)
            {
                yearlyInterestRates.AddRate(new InterestRate(rate, MethodsOfCalculating.Yearly));
            }

            foreach (Installment installment in creditSchedule.Installments.OrderBy(p => p.No))
            {
                // Rounded to two decimal places with halves going away from zero, so 12.345
                // becomes 12.35.
                installment.AmountOfInterest = Math.Round(InterestCalculator.InterestCalculator.Calculate(
                        yearlyInterestRates,
                        null,
                        remainingCapital,
                        installment.Date.AddDays(-1),
                        installment.NextInstallmentDate.AddDays(-1),
                        false,
                        new ChangesOfInterestCalculationList(),
                        null,
                        true,
                        null,
                        null,
                        false)
                        .AmountOfInterest, 2, MidpointRounding.AwayFromZero);

                // AmountOfCapital must already be set for every installment, since .Value on an
                // empty nullable throws. The capital is subtracted after the interest is worked
                // out, so each period uses the balance from before that payment.
                remainingCapital -= installment.AmountOfCapital.Value;
            }
        }
    }
}
