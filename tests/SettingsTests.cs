/*
 * Checks csSettings' date rules against today: warranty and battery age inside the years a
 * warranty type grants, and failure IDs built from dates.
 */
using System;

using PRITEVEL.Model;
using Xunit;

namespace PRITEVEL.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Type 1 started 13 months ago ran out a month ago; type 8 counts as three years, so 30
        /// months is inside and 37 outside.
        /// </summary>
        [Theory]
        [InlineData(1, 13, false)]
        [InlineData(2, 13, true)]
        [InlineData(8, 30, true)]
        [InlineData(8, 37, false)]
        [InlineData(0, 1, false)]
        [InlineData(5, 1, false)]
        public void InWarrantyByTypeAndStartDate(int warrantyType, int startedMonthsAgo, bool expected)
        {
            csSettings settings = Given.Settings();
            settings.WarrantyStartDate = DateTime.Today.AddMonths(-startedMonthsAgo);

            Assert.Equal(expected, settings.inWarranty(Given.Result(0x30, 0, warrantyType)));
        }

        [Theory]
        [InlineData(3, 700, true)]
        [InlineData(1, 400, false)]
        [InlineData(0, 1, false)]
        [InlineData(1, -1, false)]
        public void CanBeSpareWhileYoungerThanItsWarranty(int warrantyType, int ageDays, bool expected)
        {
            BCResults res = Given.Result(0x00, 0, warrantyType);
            // A negative age leaves the manufacture date unset, so getBatteryAge gives -1 and
            // canBeSpare false.
            if (ageDays >= 0)
                res.manufactureDate = DateTime.Today.AddDays(-ageDays).ToString("yyyy-MM-dd");

            Assert.Equal(expected, Given.Settings().canBeSpare(res));
        }

        /// <summary>
        /// Month 13 and 29 February 2023 are not dates, so the ID is empty.
        /// </summary>
        [Theory]
        [InlineData(1538, 2025, 6, 1, "1538-20250601")]
        [InlineData(1537, 2025, 13, 1, "")]
        [InlineData(1537, 2023, 2, 29, "")]
        public void WarrantyIdIsOpAndDateOrEmpty(int op, int year, int month, int day, string expected)
        {
            Assert.Equal(expected, Given.Settings().getWarrantyID((ushort)op, (ushort)year, (ushort)month, (ushort)day));
        }
    }
}
