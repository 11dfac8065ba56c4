/*
 * Checks where AvailableSpaceHelper places a span in a column once other spans are marked used
 * with UsingSpace.
 */
using WPFControls;
using Xunit;

namespace FrontEnd.Tests
{
    public class AvailableSpaceHelperTests
    {
        [Fact]
        public void PushedCandidateClearsEveryLaterSpanItWouldOverlap()
        {
            var spaces = new AvailableSpaceHelper();
            spaces.UsingSpace(0, 0, 12);
            spaces.UsingSpace(0, 15, 5);
            // Ten from 0 hits 0-12 and moves to 12; 12-22 then hits 15-20, so the span ends up
            // starting at 20.
            Assert.Equal(20, spaces.GetFirstAvailableSpace(0, 0, 10));
            // another column's spans do not push it
            Assert.Equal(0, spaces.GetFirstAvailableSpace(1, 0, 10));
        }

        [Fact]
        public void CandidateTakesTheGapBeforeALaterSpan()
        {
            var spaces = new AvailableSpaceHelper();
            spaces.UsingSpace(0, 0, 12);
            spaces.UsingSpace(0, 30, 5);
            // Here 12-22 ends before 30, so the span stays at 12.
            Assert.Equal(12, spaces.GetFirstAvailableSpace(0, 0, 10));
        }
    }
}
