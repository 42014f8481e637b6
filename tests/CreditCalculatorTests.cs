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
        static CreditCalculator NewCalculator()
        {
            var calculator = new CreditCalculator();
            calculator.Initialize(new List<Rate> { new Rate(new DateTime(2023, 1, 1), 0.08m), new Rate(new DateTime(2023, 7, 1), 0.10m) });
            return calculator;
        }

        [Theory]
        [InlineData(CapitalizationTypes.Monthly, 12)]
        [InlineData(CapitalizationTypes.Quarterly, 4)]
        [InlineData(CapitalizationTypes.Yearly, 1)]
        public void Calculate_EachCapitalization_CapitalSumsToCredit(CapitalizationTypes capitalization, int count)
        {
            var schedule = NewCalculator().Calculate(12000m, new DateTime(2023, 1, 15), 12, capitalization, InstallmentTypes.Equal, CalculateInterestsTypes.Monthly);

            Assert.Equal(count, schedule.Installments.Count);
            Assert.Equal(12000m, schedule.Installments.Sum(p => p.AmountOfCapital.Value));
            Assert.True(schedule.AmountOfInterest > 0);
        }
    }
}
