
using Xunit;

namespace FrontEnd.Tests
{
    public class AvailableSpaceHelperTests
    {
        [Fact]
        public void Placeholder() { Assert.True(true); }
    }
}
