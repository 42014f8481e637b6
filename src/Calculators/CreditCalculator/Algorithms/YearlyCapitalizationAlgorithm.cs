/*
 * Creates one installment every twelve months, numbered from 1 and starting on startTime. It sets
 * ConversionRate to 1, so the yearly rate is used unchanged.
 */
using System;
using Velletec.Library.Utils2.Calculators.Common;

namespace Velletec.Library.Utils2.Calculators.CreditCalculator.Algorithms
{
    [Algorithm(CapitalizationTypes.Yearly)]
    class YearlyCapitalizationAlgorithm : AbstractCreatingInstallmentsAlgorithm
    {
        protected override void RunAlgorithm(CreditSchedule creditSchedule, DateTime startTime, int durationInMonths)
        {
            DateTime time = startTime;
            int number = 1;
            // Integer division: 18 months gives 1 installment, and any duration under 12 months
            // gives none.
            int countOfInstallments = durationInMonths / 12;

            for (int i = 0; i < countOfInstallments; i++)
            {
                creditSchedule.Installments.Add(new Installment()
                {
                    Date = time,
                    No = number++,
                    NextInstallmentDate = time = time.AddMonths(12)
                });
            }

            creditSchedule.ConversionRate = 1;
        }
    }
}
