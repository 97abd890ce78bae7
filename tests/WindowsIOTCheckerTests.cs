using DormeNo;
using Xunit;

namespace Tests
{
    public class WindowsIOTCheckerTests
    {
        [Fact]
        public void IsWindowsIoT_WithoutWmiOrRegistry_IsFalse()
        {
            // Neither WMI nor the registry can be read on Linux, and both checks fall back to false.
            Assert.False(WindowsIOTChecker.IsWindowsIoT());
        }
    }
}
