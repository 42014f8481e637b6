/*
 * Computes the capital part of equal (annuity) installments. The annuity restarts from the
 * outstanding balance whenever the rate changes or an installment's capital was set by hand. For
 * the k-th installment since the last restart the formula reduces to C·i·p^k/(p^n−1), so capital
 * grows each period while interest falls. The last installment takes the remaining balance.
 */
using System;
using System.Linq;
using Velletec.Library.Utils2.Calculators.Common;

namespace Velletec.Library.Utils2.Calculators.CreditCalculator.Algorithms
{
    [Algorithm(InstallmentTypes.Equal)]
    class EqualInstallmentsAlgorithm : AbstractCalculatingAmountOfInstallmentsCapitalAlgorithm
    {
        public override void CalculateAmountOfInstallmentsCapital(CreditSchedule creditSchedule, Rates rates)
        {
            decimal rest = creditSchedule.AmountOfCredit;
            double creditAmount = Convert.ToDouble(creditSchedule.AmountOfCredit);
            int countOfInstallments = creditSchedule.Installments.Count;

            rates.ResetActualRate();

            int firstNoAfterChangedRates = 1;

            foreach (var installment in creditSchedule.Installments.OrderBy(p => p.No))
            {
                // When SetRateForDate returns true, the annuity is rebuilt on the balance still
                // owed before this installment. It runs over this and all later installments, with
                // this one counted as k = 0.
                if (rates.SetRateForDate(installment.Date))
                {
                    creditAmount = Convert.ToDouble(rest);
                    countOfInstallments = creditSchedule.Installments.Count - installment.No + 1;
                    firstNoAfterChangedRates = installment.No;
                }

                var number = installment.No - firstNoAfterChangedRates;
                var i = Convert.ToDouble(rates.ActualRate.Value / creditSchedule.ConversionRate.Value);
                var p = 1 + i;

                if (!installment.CapitalManualyChanged)
                {
                    // Example: C = 1000, n = 2 and i = 0.01 give 1000·0.01/0.0201 = 497.51. The
                    // last installment then takes 502.49, and with interest both payments come to
                    // 507.51.
                    installment.SetAmountOfCapital(Math.Round(installment.No < creditSchedule.Installments.Count
                        ? Convert.ToDecimal(creditAmount * ((i * Math.Pow(p, countOfInstallments) + i * Math.Pow(p, countOfInstallments) * (Math.Pow(p, number) - 1)) / (Math.Pow(p, countOfInstallments) - 1) - Math.Pow(p, number) * i))
                        : rest, 2, MidpointRounding.AwayFromZero));
                }
                else
                {
                    // A manual capital also restarts the annuity, but after this installment: the
                    // balance minus its capital, spread over the installments that follow. This
                    // must read rest before it is reduced below.
                    creditAmount = Convert.ToDouble(rest - installment.AmountOfCapital.Value);
                    countOfInstallments = creditSchedule.Installments.Count - installment.No;
                    firstNoAfterChangedRates = installment.No + 1;
                }

                rest -= installment.AmountOfCapital.Value;
            }
        }
    }
}
