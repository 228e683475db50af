/*
 * Checks the CNN helpers against fixed inputs: Base64 in both directions, JSON parsing, the card
 * digit shift, and formatting and line counting.
 */
using System.Data;
using Xunit;

namespace orderprinter.Tests
{
    public class CNNTests
    {
        [Fact]
        public void Base64FieldsAreUtf8BothWays()
        {
            Assert.Equal("5Y+w5Y+3IEE=", CNN.ToBase64String("台号 A"));
            Assert.Equal("台号 A", CNN.UnBase64String("5Y+w5Y+3IEE="));
            // An empty Base64 string decodes to an empty string and does not throw.
            Assert.Equal("", CNN.UnBase64String(""));
        }

        [Fact]
        public void JsonArrayBecomesATable()
        {
            // Each object in the array becomes one row, and its keys become the columns, so the
            // second row holds the Total: value.
            DataTable dt = CNN.Json2DataTable("[{\"title\":\"Sub-Total:\",\"value\":\"13.00\"},{\"title\":\"Total:\",\"value\":\"14.00\"}]");
            Assert.Equal(2, dt.Rows.Count);
            Assert.Equal("14.00", dt.Rows[1]["value"]);
            Assert.Equal(2, CNN.Json2JArray("[{},{}]").Count);
        }

        [Fact]
        public void CardDigitsAreShiftedBackByUserAndDay()
        {
            // (d - 3 - 13) mod 10, kept in 0..9; other characters stay.
            Assert.Equal("2345-6789", CNN.dcAccnoMid("8901-2345", 3, 13));
        }

        [Fact]
        public void AmountsAndLines()
        {
            Assert.Equal("     20.50", CNN.rdm(20.5, 10));
            // A width smaller than the formatted amount does not cut the amount.
            Assert.Equal("1234.00", CNN.rdm(1234, 3));
            Assert.Equal("2.30", CNN.StringFormat(2.3, "0.00"));
            Assert.Equal(1, CNN.strLinenum("one"));
            // Only '\n' splits lines, so the "\r\n" pair counts as one break and this gives 3.
            Assert.Equal(3, CNN.strLinenum("one\r\ntwo\nthree"));
        }
    }
}
