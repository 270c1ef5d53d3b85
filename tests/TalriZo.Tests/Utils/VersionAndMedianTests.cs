/*
 * Exercises version comparison, Median and the event-sync flag conversion through their expected
 * results and exceptions.
 */
using System;
using TalriZo.Common;
using TalriZo.Settings;
using TalriZo.Utils;
using Xunit;

namespace TalriZo.Tests.Utils
{
    public class VersionAndMedianTests
    {
        [Theory]
        [InlineData("0.8.0", "0.8.0", true)]
        [InlineData("1.10.0", "1.9.0", true)]
        public void ComparesVersionsPartByPartAsNumbers(string version, string minimum, bool expected)
        {
            Assert.Equal(expected, AppUtils.IsSemVerSuperiorOrEqualTo(version, minimum));
            // IsSemVerInferiorTo is expected to give the exact opposite of
            // IsSemVerSuperiorOrEqualTo.
            Assert.Equal(!expected, AppUtils.IsSemVerInferiorTo(version, minimum));
        }

        [Theory]
        [InlineData("0.8", typeof(ArgumentOutOfRangeException))]
        [InlineData("0.8.0-beta", typeof(FormatException))]
        [InlineData(" ", typeof(ArgumentException))]
        public void RejectsMalformedVersions(string version, Type expected)
        {
            Assert.Throws(expected, () => AppUtils.IsSemVerSuperiorOrEqualTo(version, "0.8.0"));
        }

        [Fact]
        public void MedianTakesTheMiddleOrAveragesTheTwoMiddleValues()
        {
            // 9, 1, 5 sorts to 1, 5, 9 with middle 5; 8, 1, 5, 3 sorts to 1, 3, 5, 8, and
            // averaging 3 and 5 gives 4; an empty array throws.
            Assert.Equal(5d, new long[] { 9, 1, 5 }.Median());
            Assert.Equal(4d, new long[] { 8, 1, 5, 3 }.Median());
            Assert.Equal(2.5d, new[] { 3, 2 }.Median());
            Assert.Throws<InvalidOperationException>(() => new long[0].Median());
        }

        [Fact]
        public void EventSyncIsOnUnlessDisabled()
        {
            Assert.True(UseEventSyncStatus.Auto.ToBool());
            Assert.True(UseEventSyncStatus.Enabled.ToBool());
            Assert.False(UseEventSyncStatus.Disabled.ToBool());
            // Auto counts as on, and a value outside the enum throws rather than mapping to either
            // result.
            Assert.Throws<ArgumentOutOfRangeException>(() => ((UseEventSyncStatus)7).ToBool());
        }
    }
}
