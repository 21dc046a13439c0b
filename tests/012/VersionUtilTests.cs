using Xunit;

namespace Melvato.BzProduct.Functional.SecurityCheck.Common.Tests
{
    /// <summary>
    /// The version range check that the judge and the collectors use for dictionary entries (min/max, "*" open).
    /// </summary>
    public class VersionUtilTests
    {
        [Fact]
        public void VersionInsideTheRangeIsInRangeWhateverItsLaterParts()
        {
            Assert.True(VersionUtil.CheckTargetVersion("1.9", "1.5", "2.0", '.'));
            Assert.True(VersionUtil.CheckTargetVersion("10.0.19045", "6.1", "*", '.'));
            Assert.False(VersionUtil.CheckTargetVersion("1.4", "1.5", "2.0", '.'));
            Assert.False(VersionUtil.CheckTargetVersion("2.1", "1.5", "2.0", '.'));
        }
    }
}
