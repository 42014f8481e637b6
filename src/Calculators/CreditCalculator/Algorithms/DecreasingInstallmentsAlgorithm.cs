/*
 * Splits the credit's capital evenly across the installments. The amount not already fixed by hand
 * is divided among the remaining installments. The last installment takes whatever balance is
 * left, so any rounding residue ends there.
 */
using System;
using System.Linq;
using Velletec.Library.Utils2.Calculators.Common;

namespace Velletec.Library.Utils2.Calculators.CreditCalculator.Algorithms
{
    [Algorithm(InstallmentTypes.Decreasing)]
    class DecreasingInstallmentsAlgorithm : AbstractCalculatingAmountOfInstallmentsCapitalAlgorithm
    {
        public override void CalculateAmountOfInstallmentsCapital(CreditSchedule creditSchedule, Rates rates)
        {
            decimal rest = creditSchedule.AmountOfCredit;
            // Decimal division rounded to cents. If every installment's capital was set by hand,
            // the divisor is zero and this throws. Example: 1000 over 3 installments gives 333.33.
            decimal capital = Math.Round((creditSchedule.AmountOfCredit - creditSchedule.Installments
                .Where(p => p.CapitalManualyChanged)
                .Sum(p => p.AmountOfCapital.Value)) / creditSchedule.Installments.Where(p => !p.CapitalManualyChanged).Count(), 2, MidpointRounding.AwayFromZero);

            rates.ResetActualRate();

            foreach (var installment in creditSchedule.Installments
                .OrderBy(p => p.No))
            {
                rates.SetRateForDate(installment.Date);
                
                if (!installment.CapitalManualyChanged)
                {
                    // Relies on No running from 1 to Count. The final installment gets rest
                    // instead, for example 333.34 after two payments of 333.33.
                    installment.SetAmountOfCapital(installment.No < creditSchedule.Installments.Count
                        ? capital
                        : rest);
                }

                rest -= installment.AmountOfCapital.Value;
            }
        }
    }
}
