/*
 * Checks that the control string table and the function-help string table each return non-empty
 * text from a static accessor.
 */
using WPFControls.StringResources;
using Xunit;

namespace FrontEnd.Tests
{
    public class StringTablesTests
    {
        [Fact]
        public void BothTablesAnswerThroughTheirAccessors()
        {
            Assert.False(string.IsNullOrEmpty(DataPadControlStrings.IDS_FormCatDateTime));
            Assert.False(string.IsNullOrEmpty(DataPadFunctionHelpStrings.IDS_FnABS));
        }
    }
}
