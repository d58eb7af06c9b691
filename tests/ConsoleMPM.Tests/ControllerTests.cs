/*
 * Checks that tanggals gives exactly one period, from the first of yesterday's month to yesterday,
 * both as yyyyMMdd.
 */
using System;
using ConsoleMPM.Controller;
using ConsoleMPM.Entity;
using Xunit;

namespace ConsoleMPM.Tests
{
    public class ControllerTests
    {
        [Fact]
        public void TanggalsIsFirstOfYesterdaysMonthToYesterday()
        {
            DateTime yesterday = DateTime.Today.AddDays(-1);
            Tanggal period = Assert.Single(new MPMController().tanggals());
            // Built from yesterday's month, so the check holds on the first of a month too.
            Assert.Equal(yesterday.ToString("yyyyMM") + "01", period.tanggal1);
            Assert.Equal(yesterday.ToString("yyyyMMdd"), period.tanggal2);
        }
    }
}
