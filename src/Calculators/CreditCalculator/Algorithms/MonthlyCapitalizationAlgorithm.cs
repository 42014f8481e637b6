/*
 * Creates one installment per month of the duration, numbered from 1. It sets ConversionRate to
 * 12, so later stages divide the yearly rate into monthly periods.
 */
using System;
using Velletec.Library.Utils2.Calculators.Common;

namespace Velletec.Library.Utils2.Calculators.CreditCalculator.Algorithms
{
    [Algorithm(CapitalizationTypes.Monthly)]
    class MonthlyCapitalizationAlgorithm : AbstractCreatingInstallmentsAlgorithm
    {
        protected override void RunAlgorithm(CreditSchedule creditSchedule, DateTime startTime, int durationInMonths)
        {
            DateTime time = startTime;
            int number = 1;

            for (int i = 0; i < durationInMonths; i++)
            {
                // The first installment falls on startTime. The chained assignment moves time
                // forward and also stores it as NextInstallmentDate, so each date builds on the
                // previous one.
                creditSchedule.Installments.Add(new Installment()
                {
                    Date = time,
                    No = number++,
                    NextInstallmentDate = time = time.AddMonths(1)
                });
            }

            creditSchedule.ConversionRate = 12;
        }
    }
}
