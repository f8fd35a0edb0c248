using Sofa.Commons;
using Xunit;

namespace Sofa.Tests
{
    public class HelpersTests
    {
        /// <summary>
        /// Product names and GUIDs become parts of a pane's Name, joined by "___".
        /// </summary>
        [Fact]
        public void CleanedUpStringsKeepOnlyWhatAnElementNameAllows()
        {
            Assert.Equal("Sales_Orders20", Helpers.cleanUpString("Sales_Orders 2.0"));
            Assert.Equal("0f8fad5bd9cb469fa16570867728950e", Helpers.cleanUpString("0f8fad5b-d9cb-469f-a165-70867728950e"));
        }
    }
}
