/*
 * Checks that OverTimeModel.OvertimeDuration shows an approved range as hours:minutes with
 * two-digit minutes. It also checks a range whose end time is earlier than its start on the same
 * date.
 */
using ObveRia.Models.Local;
using Xunit;

namespace ObveRia.Tests
{
    // The dashboard's overtime report shows OverTimeModel.OvertimeDuration for each approved range.
    public class OvertimeDurationTests
    {
        [Fact]
        public void AnApprovedRangeThatCrossesMidnightCountsIntoTheNextDay()
        {
            // ApproveTo carries the same date as ApproveFrom but an earlier time. The expected
            // 2:30 therefore needs the end moved a day on: from 23:00 to 01:30 the next day is 2
            // hours 30 minutes.
            var overnight = new OverTimeModel { ApproveFrom = new DateTime(2026, 3, 2, 23, 0, 0), ApproveTo = new DateTime(2026, 3, 2, 1, 30, 0) };
            var sameDay = new OverTimeModel { ApproveFrom = new DateTime(2026, 3, 2, 17, 0, 0), ApproveTo = new DateTime(2026, 3, 2, 19, 5, 0) };

            Assert.Equal("2:30", overnight.OvertimeDuration);
            // The minutes are zero-padded: 17:00 to 19:05 is 2 hours 5 minutes, shown as 2:05.
            Assert.Equal("2:05", sameDay.OvertimeDuration);
        }
    }
}
