/*
 * Checks the credit schedule in several ways: the installment count for each capitalization, and
 * exact repayment of capital under every installment and interest type. It also checks the annuity
 * and decreasing amounts at a flat 8 %, how the remaining capital is spread after a manual edit,
 * the refusal to edit the last installment, and the date order of rates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velletec.Library.Utils2.Calculators.Common;
using Velletec.Library.Utils2.Calculators.CreditCalculator;
using Xunit;

namespace Velletec.Library.Utils2.Tests
{
    public class CreditCalculatorTests
    {
        static readonly DateTime Start = new DateTime(2023, 1, 15);

        /// <summary>
        /// Without arguments the calculator gets 8 % from 1 January 2023 and 10 % from 1 July 2023,
        /// so a 12-month credit from 15 January crosses a rate change.
        /// </summary>
        static CreditCalculator NewCalculator(params Rate[] rates)
        {
            var calculator = new CreditCalculator();
            calculator.Initialize(rates.Length > 0 ? rates.ToList()
                : new List<Rate> { new Rate(new DateTime(2023, 1, 1), 0.08m), new Rate(new DateTime(2023, 7, 1), 0.10m) });
            return calculator;
        }

        static CreditCalculator FlatEightPercent()
        {
            return NewCalculator(new Rate(new DateTime(2023, 1, 1), 0.08m));
        }

        [Theory]
        [InlineData(CapitalizationTypes.Monthly, 12)]
        [InlineData(CapitalizationTypes.Quarterly, 4)]
        [InlineData(CapitalizationTypes.Yearly, 1)]
        public void Calculate_EachCapitalization_CapitalSumsToCredit(CapitalizationTypes capitalization, int count)
        {
            var schedule = NewCalculator().Calculate(12000m, Start, 12, capitalization, InstallmentTypes.Equal, CalculateInterestsTypes.Monthly);

            // A 12-month term gives 12 monthly installments, 4 quarterly or 1 yearly.
            Assert.Equal(count, schedule.Installments.Count);
            // Capital must sum exactly to the credit, so the rounding of each installment has to
            // be absorbed within the schedule.
            Assert.Equal(12000m, schedule.Installments.Sum(p => p.AmountOfCapital.Value));
            Assert.True(schedule.AmountOfInterest > 0);
        }

        [Theory]
        [InlineData(InstallmentTypes.Equal, CalculateInterestsTypes.Monthly)]
        [InlineData(InstallmentTypes.Equal, CalculateInterestsTypes.Daily)]
        [InlineData(InstallmentTypes.Decreasing, CalculateInterestsTypes.Monthly)]
        [InlineData(InstallmentTypes.Decreasing, CalculateInterestsTypes.Daily)]
        public void Calculate_EachInstallmentAndInterestType_CapitalSumsToCredit(InstallmentTypes installmentType, CalculateInterestsTypes interestType)
        {
            var schedule = NewCalculator().Calculate(12000m, Start, 12, CapitalizationTypes.Monthly, installmentType, interestType);

            Assert.Equal(12000m, schedule.Installments.Sum(p => p.AmountOfCapital.Value));
            Assert.All(schedule.Installments, p => Assert.True(p.AmountOfInterest > 0));
            // Cost of credit is expected to be the credit plus all interest.
            Assert.Equal(12000m + schedule.AmountOfInterest, schedule.CostOfCredit);
        }

        [Fact]
        public void Calculate_EqualInstallments_PaysTheAnnuity()
        {
            var schedule = FlatEightPercent().Calculate(12000m, Start, 12, CapitalizationTypes.Monthly, InstallmentTypes.Equal, CalculateInterestsTypes.Monthly);

            // 12000 * i / (1 - (1 + i)^-12), i = 0.08 / 12
            Assert.All(schedule.Installments, p => Assert.InRange(p.AmountOfPayment.Value, 1043.85m, 1043.87m));
            // First month: 12000 * 0.08 / 12 = 80.00 interest, leaving 1043.86 - 80.00 = 963.86 of
            // capital.
            Assert.Equal(80.00m, schedule.Installments[0].AmountOfInterest);
            Assert.Equal(963.86m, schedule.Installments[0].AmountOfCapital);
        }

        [Fact]
        public void Calculate_DecreasingInstallments_RepaysEqualCapital()
        {
            var schedule = FlatEightPercent().Calculate(12000m, Start, 12, CapitalizationTypes.Monthly, InstallmentTypes.Decreasing, CalculateInterestsTypes.Monthly);

            Assert.All(schedule.Installments, p => Assert.Equal(1000m, p.AmountOfCapital));
            // 12000 * 8 % / 12, then 11000 * 8 % / 12
            Assert.Equal(80.00m, schedule.Installments[0].AmountOfInterest);
            Assert.Equal(73.33m, schedule.Installments[1].AmountOfInterest);
            // The last month's remaining 1000 gives 1000 * 8 % / 12 = 6.67.
            Assert.Equal(6.67m, schedule.Installments[11].AmountOfInterest);
        }

        [Fact]
        public void Recalculate_Decreasing_SpreadsTheRestAfterAManualEdit()
        {
            var calculator = NewCalculator();
            var schedule = calculator.Calculate(12000m, Start, 12, CapitalizationTypes.Monthly, InstallmentTypes.Decreasing, CalculateInterestsTypes.Monthly);

            schedule.Installments[2].AmountOfCapital = 2000m;
            // A manual edit marks the installment with an error until the schedule is
            // recalculated.
            Assert.NotNull(schedule.Installments[2].Error);
            calculator.Recalculate(schedule);

            Assert.Equal(2000m, schedule.Installments[2].AmountOfCapital);
            Assert.Null(schedule.Installments[2].Error);
            // The other eleven installments share 12000 - 2000 = 10000; ten get 909.09 and the
            // last takes 909.10, so the total stays exact.
            Assert.Equal(909.09m, schedule.Installments[0].AmountOfCapital);
            Assert.Equal(909.10m, schedule.Installments[11].AmountOfCapital);
            Assert.Equal(12000m, schedule.Installments.Sum(p => p.AmountOfCapital.Value));
        }

        [Fact]
        public void Recalculate_Equal_SpreadsTheRestAfterAManualEdit()
        {
            var calculator = FlatEightPercent();
            var schedule = calculator.Calculate(10000m, Start, 12, CapitalizationTypes.Monthly, InstallmentTypes.Equal, CalculateInterestsTypes.Monthly);

            schedule.Installments[2].AmountOfCapital = 2000m;
            calculator.Recalculate(schedule);

            Assert.Equal(2000m, schedule.Installments[2].AmountOfCapital);
            Assert.Equal(10000m, schedule.Installments.Sum(p => p.AmountOfCapital.Value));
            // the rest, 6388.22, repaid in nine equal payments at 8 %
            Assert.All(schedule.Installments.Skip(3), p => Assert.InRange(p.AmountOfPayment.Value, 733.66m, 733.68m));
        }

        [Fact]
        public void LastInstallment_CannotBeEditedByHand()
        {
            var schedule = NewCalculator().Calculate(12000m, Start, 12, CapitalizationTypes.Monthly, InstallmentTypes.Equal, CalculateInterestsTypes.Monthly);

            // Setting capital on the last installment throws rather than marking an error.
            Assert.Throws<InvalidOperationException>(() => schedule.Installments[11].AmountOfCapital = 500m);
        }

        [Fact]
        public void Rates_StayInDateOrder_AndTheLastHoldsToTheEnd()
        {
            var rates = new Rates();
            rates.AddRate(new Rate(new DateTime(2024, 1, 1), 0.05m));
            // Added out of order, the rates still come back sorted by DateFrom.
            rates.AddRates(new List<Rate> { new Rate(new DateTime(2023, 1, 1), 0.03m) });

            Assert.Equal(new[] { 2023, 2024 }, rates.Select(p => p.DateFrom.Year));
            // Runs on a task with a 20-second wait, so a hang on the farthest date fails the test
            // instead of blocking it; for that date the latest rate, 5 %, applies.
            Assert.True(System.Threading.Tasks.Task.Run(() => rates.SetRateForDate(DateTime.MaxValue)).Wait(TimeSpan.FromSeconds(20)));
            Assert.Equal(0.05m, rates.ActualRate.Value);
        }
    }
}
