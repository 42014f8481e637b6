/*
 * Checks simple interest on 1000 owed from 1 March to 31 March 2023, where each expected amount
 * follows from 365-day year arithmetic. Cases cover one rate, a rate change inside the period, a
 * break that charges nothing and a switch to a daily percentage. Others cover an extension
 * multiplier, a due date on a day off, the split of a partial payment, a minimum up to which
 * interest is zero, and a period starting before any known rate.
 */
using System;
using Velletec.Library.Utils2.Calculators.Common;
using Velletec.Library.Utils2.Calculators.InterestCalculator;
using Xunit;

namespace Velletec.Library.Utils2.Tests
{
    public class InterestCalculatorTests
    {
        // Due on 1 March, paid on 31 March: interest for 2..31 March, 30 days.
        static readonly DateTime Due = new DateTime(2023, 3, 1);
        static readonly DateTime Paid = new DateTime(2023, 3, 31);

        static Rates Rates(params Rate[] rates)
        {
            var result = new Rates();
            foreach (var rate in rates)
                result.AddRate(rate);
            return result;
        }

        static Rates EightPercent()
        {
            return Rates(new Rate(new DateTime(2023, 1, 1), 0.08m));
        }

        static AccruedInterest Calculate(Rates rates, params ChangeOfInterestCalculation[] changes)
        {
            // Most cases go through this helper; the others call Calculate directly to change the
            // flags and optional amounts it passes as false, true and null.
            return InterestCalculator.Calculate(rates, null, 1000m, Due, Paid, false, new ChangesOfInterestCalculationList(changes), null, true, null, null, false);
        }

        [Fact]
        public void Calculate_SingleRate()
        {
            var interest = Calculate(EightPercent());

            // 1000 * 30 * 8 % / 365 = 6.575...
            Assert.Equal(6.58m, interest.AmountOfInterest);
            // Days counts from the day after the due date to the payment date, both inclusive.
            Assert.Equal(30, interest.Days);
            Assert.Equal(new DateTime(2023, 3, 2), interest.FirstDayOfInterestCalculation);
            Assert.Equal(Paid, interest.LastDayOfInterestCalculation);
            Assert.Equal(1006.58m, interest.AmountOfPayment);
        }

        [Fact]
        public void Calculate_RateChangeInsideThePeriod()
        {
            var interest = Calculate(Rates(new Rate(new DateTime(2023, 1, 1), 0.08m), new Rate(new DateTime(2023, 3, 16), 0.10m)));

            // 14 days at 8 % = 3.07, 16 days at 10 % = 4.38
            Assert.Equal(2, interest.AmountForRates.Count);
            // 2 to 15 March is 14 days: 1000 * 14 * 8 % / 365 = 3.07. 16 to 31 March is 16 days:
            // 1000 * 16 * 10 % / 365 = 4.38.
            Assert.Equal(3.07m, interest.AmountForRates[0].Amount);
            Assert.Equal(4.38m, interest.AmountForRates[1].Amount);
            Assert.Equal(7.45m, interest.AmountOfInterest);
        }

        [Fact]
        public void Calculate_BreakChargesNothing()
        {
            var interest = Calculate(EightPercent(), new ChangeOfInterestCalculation(new DateTime(2023, 3, 10), new DateTime(2023, 3, 19), 0m));

            // 8 days (2..9) = 1.75 and 12 days (20..31) = 2.63
            Assert.Equal(20, interest.Days);
            Assert.Equal(4.38m, interest.AmountOfInterest);
        }

        [Fact]
        public void Calculate_ChangeToDailyMethod()
        {
            var interest = Calculate(EightPercent(), new ChangeOfInterestCalculation(new DateTime(2023, 3, 10), new DateTime(2023, 3, 19), 0.001m, MethodsOfCalculating.Daily));

            // 10 days * 1000 * 0.1 % = 10.00 on top of the 4.38 outside the change
            Assert.Equal(30, interest.Days);
            Assert.Equal(14.38m, interest.AmountOfInterest);
        }

        [Fact]
        public void Calculate_ExtensionRateMultipliesTheRate()
        {
            var extension = Rates(new Rate(new DateTime(2023, 1, 1), 2m));

            var interest = InterestCalculator.Calculate(EightPercent(), extension, 1000m, Due, Paid, true, new ChangesOfInterestCalculationList(), null, true, null, null, false);

            // 1000 * 30 * 8 % * 2 / 365 = 13.15
            Assert.Equal(13.15m, interest.AmountOfInterest);
            // The extension multiplies the 8 % rate by 2, and the reported rate is the product, 16
            // %.
            Assert.Equal(0.16m, interest.AmountForRates[0].RateValue);
        }

        [Fact]
        public void Calculate_DueDateOnADayOffMovesToTheNextWorkingDay()
        {
            // Saturday 4 March 2023: with Saturdays off, due on Monday 6 March, interest from 7 March.
            var interest = InterestCalculator.Calculate(EightPercent(), null, 1000m, new DateTime(2023, 3, 4), Paid, false, new ChangesOfInterestCalculationList(), null, false, null, null, true);

            Assert.Equal(new DateTime(2023, 3, 7), interest.FirstDayOfInterestCalculation);
            // 7 to 31 March is 25 days: 1000 * 25 * 8 % / 365 = 5.48.
            Assert.Equal(25, interest.Days);
            Assert.Equal(5.48m, interest.AmountOfInterest);
        }

        [Fact]
        public void Calculate_PartialPaymentIsSplitBetweenArrearsAndInterest()
        {
            var interest = InterestCalculator.Calculate(EightPercent(), null, 1000m, Due, Paid, false, new ChangesOfInterestCalculationList(), 500m, true, null, 2, false);

            // 500 * 6.58 / 1006.58 = 3.27
            Assert.Equal(3.27m, interest.AmountOfPaymentForInterest);
            // The two parts add back to the 500 paid: 3.27 + 496.73.
            Assert.Equal(496.73m, interest.AmountOfPaymentForArrears);
        }

        [Fact]
        public void Calculate_InterestUpToTheMinimumIsZero()
        {
            var interest = InterestCalculator.Calculate(EightPercent(), null, 1000m, Due, Paid, false, new ChangesOfInterestCalculationList(), null, true, 8.70m, null, false);

            // The computed 6.58 is below the 8.70 minimum, so no interest is charged.
            Assert.Equal(0m, interest.AmountOfInterest);
        }

        [Fact]
        public void Calculate_FirstDayBeforeTheFirstKnownRateThrows()
        {
            // The only rate starts on 10 March, but interest would start on 2 March, so the call
            // must throw.
            Assert.Throws<ArgumentException>(() => Calculate(Rates(new Rate(new DateTime(2023, 3, 10), 0.08m))));
        }
    }
}
