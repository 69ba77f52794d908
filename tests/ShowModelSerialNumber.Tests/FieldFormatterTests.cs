/*
 * Checks how FieldFormatter turns a flags string into chosen fields, a multiline switch, a names
 * switch and a name/value separator.
 */
using Xunit;

namespace ShowModelSerialNumber.Tests
{
    public class FieldFormatterTests
    {
        [Fact]
        public void MnemonicsIgnoreCaseAndUnknownOnesAndFormatBitsAreCleared()
        {
            // Splits on ';', '|', space and '/'; case is ignored, bogus is dropped, and ML and FN
            // become flags rather than Fields bits.
            var formatter = new FieldFormatter("hm;IS|bogus ml/fn");
            Assert.Equal(ShowFieldsEnum.HostIdModelNumber | ShowFieldsEnum.InstSerialNumber, formatter.Fields);
            Assert.True(formatter.Multiline);
            Assert.True(formatter.ShowNames);
        }

        [Theory]
        [InlineData("SS,SC", ": ")]
        [InlineData("SS,SE", " = ")]
        [InlineData("SC", ":")]
        [InlineData("SE", "=")]
        [InlineData("H", ": ")]
        public void SeparatorFollowsTheSeparatorMnemonics(string flags, string separator)
        {
            Assert.Equal(separator, new FieldFormatter(flags).NameValueSeparator);
        }
    }
}
