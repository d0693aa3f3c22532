using App.Bootstrap;
using Xunit;

namespace Wall.Tests
{
    /// <summary>
    /// The licence check both programs begin with: the licensing library is absent here, so
    /// the check refuses, and releasing the (absent) licence does not fail.
    /// </summary>
    public sealed class LicenceTests
    {
        [Fact]
        public void LicenceCheckRefusesHere()
        {
            SoftwareActivatorProxy.CreateInstance(true);

            Assert.False(SoftwareActivatorProxy.EnsureActivated());
            Assert.False(SoftwareActivatorProxy.EnsureActivated());

            SoftwareActivatorProxy.DisposeInstance();
            Assert.False(SoftwareActivatorProxy.EnsureActivated());
        }
    }
}
