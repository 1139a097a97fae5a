using System.Drawing;
using cyviRix.Prm.Client.UtilityLibrary;
using Prm.Client.UtilityLibrary;
using Xunit;

namespace cyviRix.Tests.UtilityLibrary
{
    /// <summary>
    /// Formatting, validation and conversion helpers for entry fields.
    /// </summary>
    public class FormattingTests
    {
        [Fact]
        public void EntryFieldsAreFormatted()
        {
            // "ext" becomes " x". Seven digits get no area code.
            Assert.Equal("(555)123-4567 x89", Uty.FormatAsPhone("555-123-4567 ext 89"));
            Assert.Equal("555-1234", Uty.FormatAsPhone("5551234"));
            Assert.Equal("123-45-6789", Uty.FormatAsSSN("123-456789"));
            // Only nine digits are dashed; eleven are returned unchanged.
            Assert.Equal("12345678901", Uty.FormatAsSSN("12345678901"));
            Assert.Equal("01/02/2020", Uty.FormatAsDate("1/2/2020"));
            // A six-digit date reads as MMDDYY, so 99 becomes 1999.
            Assert.Equal("01/02/1999", Uty.FormatAsDate("010299"));
            Assert.Equal("Main St NW Ave", Uty.AutoCaps("MAIN st nw ave"));
            Assert.Equal("McDonald", Uty.AutoCapsLastname("mcdonald"));
            // A lower-case particle stays lower case, while "Mc" keeps the capital after it.
            Assert.Equal("le Blanc", Uty.AutoCapsLastname("LE BLANC"));

            string masked;
            Assert.True(Uty.FormatMask("999-99-9999", "123456789", out masked));
            Assert.Equal("123-45-6789", masked);
            // The mask A takes letters only, so "1" fails.
            Assert.False(Uty.FormatMask("AA", "a1", out masked));
        }

        [Fact]
        public void EntryFieldsAreValidated()
        {
            Assert.True(Uty.IsValidZip("12345-6789"));
            Assert.True(Uty.IsValidZip("k1a 0b1"));
            Assert.True(Uty.IsValidZip("C.P. 01234"));
            // A blank entry counts as valid, but six bare digits do not.
            Assert.True(Uty.IsValidZip(" "));
            Assert.False(Uty.IsValidZip("123456"));

            Assert.True(Uty.IsValidDate("7/4/2020"));
            // Dates in 1752 or earlier are refused, as are impossible days.
            Assert.False(Uty.IsValidDate("12/31/1752"));
            Assert.False(Uty.IsValidDate("2/30/2020"));
            Assert.False(Uty.IsValidDate(""));

            Assert.True(Uty.IsNumber("-12.5"));
            Assert.False(Uty.IsNumber("1-2"));
            Assert.False(Uty.IsNumber("1.2.3"));
        }

        [Fact]
        public void NamesSplitAndCombine()
        {
            string last, first, middle, suffix;
            // The comma form is "Last Suffix, First Middle". Without a comma, the form is "First
            // Middle Last Suffix".
            Uty.SplitName("Smith Jr, John Paul", out last, out first, out middle, out suffix);
            Assert.Equal(new[] { "Smith", "John", "Paul", "Jr" }, new[] { last, first, middle, suffix });
            Assert.Equal("Smith Jr, John Paul", Uty.CombineName(last, first, middle, suffix));

            Uty.SplitName("John Paul Smith III", out last, out first, out middle, out suffix);
            Assert.Equal(new[] { "Smith", "John", "Paul", "III" }, new[] { last, first, middle, suffix });
            // Two spaces separate the state from the zip.
            Assert.Equal("Albany NY  12207", Uty.CombineCityStateZip("Albany", "NY", "12207"));
        }

        [Fact]
        public void NumbersAreSpelledOut()
        {
            Assert.Equal("One Million Two Hundred Thirty-Four Thousand Five Hundred Sixty-Seven", NumberToLongText.ToLongText(1234567));
            // Zero groups are skipped. Tens are hyphenated.
            Assert.Equal("One Million Five", NumberToLongText.ToLongText(1000005));
            Assert.Equal("Fourteen Fifteen", NumberToLongText.ToLongText(14) + " " + NumberToLongText.ToLongText(15));
            Assert.Equal("Zero", NumberToLongText.ToLongText(0));
            // Negative numbers come back as digits.
            Assert.Equal("-5", NumberToLongText.ToLongText(-5));
        }

        [Fact]
        public void TimesConvertToAndFromMinutes()
        {
            Assert.Equal("01:30 AM", DateTimeHelper.ConvertToTime(90));
            // 1:30 PM is 13 × 60 + 30 = 810. Below, 23:15 is 23 × 60 + 15 = 1395.
            Assert.Equal(810, DateTimeHelper.ConvertToMinutes("1:30 PM"));
            Assert.Equal(1395, DateTimeHelper.ConvertToMinutes(new System.DateTime(2001, 1, 1, 23, 15, 0)));
            string separator = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.DateSeparator;
            // Every date part of the sortable pattern has at least two characters, so days and
            // months are zero-padded.
            Assert.All(DateTimeHelper.SortableShortDatePattern.Split(separator.ToCharArray()), part => Assert.True(part.Length > 1, part));
        }

        [Fact]
        public void SizesAndImagesConvert()
        {
            // Units are 1024-based. The expected number is formatted with the current culture.
            Assert.Equal(3.0.ToString("#,##0.0") + " gb", Utility.GetMemoryUsageString(3L * 1024 * 1024 * 1024));
            Assert.Equal(2.0.ToString("#,##0.0") + " kb", Utility.GetMemoryUsageString(2048));
            // The switch to kb happens at 2048 bytes, so 2047 prints as bytes.
            Assert.Equal("2047 b", Utility.GetMemoryUsageString(2047));

            byte[] jpg = Uty.ImageToJpgBytes(new Bitmap(8, 4), true);
            // The bytes must end with the JPEG end-of-image marker.
            Assert.Equal(new byte[] { 0xFF, 0xD9 }, new[] { jpg[jpg.Length - 2], jpg[jpg.Length - 1] });
            using (Image image = Uty.GetImage(jpg))
            using (Image thumbnail = Uty.CreateThumbnail(image))
            {
                // The 8 × 4 image becomes 96 × 48, keeping its 2:1 ratio.
                Assert.Equal(new Size(96, 48), thumbnail.Size);
            }
        }
    }
}
