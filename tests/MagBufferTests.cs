using System;
using System.Text;
using MagBuffer;
using RegCheck;
using TALRIRIO;
using Xunit;

// Every part keeps its input and output in static fields, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class MagBufferTests
    {
        /// <summary>
        /// Serial is 10 characters and UnregisteredCode 16, so each swipe starts with a 26-byte
        /// prefix ahead of the tracks.
        /// </summary>
        private const string Serial = "SN00000001";
        private const string UnregisteredCode = "0123456789ABCDEF";

        /// <summary>
        /// Pads to 105 zero bytes, so the parsers see a fixed-size track whose tail reads as NUL.
        /// </summary>
        private static byte[] Track(string text)
        {
            byte[] bytes = new byte[105];
            Encoding.ASCII.GetBytes(text).CopyTo(bytes, 0);
            return bytes;
        }

        /// <summary>
        /// Drops trailing NUL bytes, so a zero-filled or absent track compares equal to "".
        /// </summary>
        private static string Text(byte[] track)
        {
            return Encoding.ASCII.GetString(track).TrimEnd('\0');
        }

        [Fact]
        public void Divide3_SplitsBufferAtSentinels()
        {
            byte[] buffer = Encoding.ASCII.GetBytes("%B1^DOE/JOHN^?;6360141234=2712?%!!32801?");

            Assert.Equal(0, Divider.Divide3(buffer));

            Assert.Equal("%B1^DOE/JOHN^?", Text(Divider.Track1));
            Assert.Equal(";6360141234=2712?", Text(Divider.Track2));
            Assert.Equal("%!!32801?", Text(Divider.Track3));

            // A card without track 3 still gives its first two tracks.
            Assert.Equal(0, Divider.Divide3(Encoding.ASCII.GetBytes("%B1^DOE/JOHN^?;6360141234=2712?")));
            Assert.Equal(";6360141234=2712?", Text(Divider.Track2));
            Assert.Equal("", Text(Divider.Track3));
        }

        [Fact]
        public void BufferWithoutSentinels_ReturnsMinusOne()
        {
            Assert.Equal(-1, Divider.Divide3(Encoding.ASCII.GetBytes("no tracks here")));
            Assert.Equal(-1, Magstripe.ParseDL(Encoding.ASCII.GetBytes(Serial + UnregisteredCode + "no tracks")));
        }

        [Theory]
        [InlineData(UnregisteredCode)]
        [InlineData("")]
        public void CHKREG_RefusesCodeThatIsNotTheSerials(string code)
        {
            Assert.Equal(0, VolumeID.CHKREG("\u0006" + code + "\r", "\u0006" + Serial + "\r"));
        }

        [Theory]
        [InlineData('0', 0u)]
        [InlineData('7', 7u)]
        [InlineData('C', 12u)]
        [InlineData('F', 15u)]
        [InlineData('@', 0u)]
        [InlineData('c', 0u)]
        public void ParseHexDigit_ReadsDigitsAndUpperCaseHex(char digit, uint value)
        {
            // Only digits and upper-case A to F read as values; '@' and 'c' give 0, the same as
            // '0'.
            Assert.Equal(value, VolumeID.ParseHexDigit((byte)digit));
        }

        [Fact]
        public void ParseDL_UnregisteredScanner_Returns99AndKeepsSerial()
        {
            string swipe = Serial + UnregisteredCode
                + "%IADES MOINES^DOE$JOHN^1 MAIN ST^?;6360181230102456700=270719800720?%!!50309?";

            // Being unregistered still stores the serial, but no licence field is filled.
            Assert.Equal(99, Magstripe.ParseDL(Encoding.ASCII.GetBytes(swipe)));
            Assert.Equal(Serial, Magstripe.ScannerSN);
            Assert.Equal("", Magstripe.LicenseNumber);
        }

        [Fact]
        public void ParseDL_ShortTrackTwo_Returns2WithFieldsCleared()
        {
            // Stale values are set first so the test proves that returning 2 clears them.
            Magstripe.LicenseNumber = "OLD";
            Magstripe.CardNumber = "OLD";

            Assert.Equal(2, Magstripe.ParseDL(Encoding.ASCII.GetBytes(Serial + UnregisteredCode + "%B^?;1234?%?")));
            Assert.Equal("", Magstripe.LicenseNumber);
            Assert.Equal("", Magstripe.CardNumber);
        }

        /// <summary>
        /// Digits after 636018: 123, then 01 as A and 02 as B, then 4567; 99 is no letter code, so
        /// the second row keeps plain digits. Expiry 2707 with birth 19800720 gives 20270720: the
        /// day comes from the birth date.
        /// </summary>
        [Theory]
        [InlineData(";6360181230102456700=270719800720?", "123AB4567")]
        [InlineData(";6360181239902456700=270719800720?", "123990245")]
        public void ParseIowaTrackTwo_TurnsLetterCodesIntoLetters(string track, string licence)
        {
            Assert.Equal(0, Magstripe.ParseIowaTrackTwo(Track(track), track));

            Assert.Equal(licence, Magstripe.LicenseNumber);
            Assert.Equal("20270720", Magstripe.expP_DL);
            Assert.Equal("1980", Magstripe.dobyearP_DL);
            Assert.Equal("0720", Magstripe.BirthMonthDay);
        }

        [Fact]
        public void ParseIowaTrackTwo_LicenceUnder11Digits_Returns1()
        {
            // Only 123456 follows 636018, too short for a licence.
            string track = ";636018123456=270719800720?";

            Assert.Equal(1, Magstripe.ParseIowaTrackTwo(Track(track), track));
        }

        [Fact]
        public void ParseAAMVA_DL2AlphaTrackTwo_TurnsFirstTwoDigitsIntoLetter()
        {
            // 05 becomes E, the fifth letter; expiry 2712 takes day 14 from birth 19850314, giving
            // 20271214.
            string track = ";6360140512345=2712198503140?";

            Assert.Equal(0, Magstripe.ParseAAMVA_DL2AlphaTrackTwo(Track(track), track));

            Assert.Equal("E12345", Magstripe.LicenseNumber);
            Assert.Equal("20271214", Magstripe.expP_DL);
            Assert.Equal("1985", Magstripe.dobyearP_DL);
            Assert.Equal("0314", Magstripe.BirthMonthDay);
        }

        /// <summary>
        /// A non-digit year and month 13 both fail.
        /// </summary>
        [Theory]
        [InlineData(";6360140512345=X712198503140?")]
        [InlineData(";6360140512345=2713198503140?")]
        public void ParseAAMVA_DL2AlphaTrackTwo_BadExpiry_Returns1(string track)
        {
            Assert.Equal(1, Magstripe.ParseAAMVA_DL2AlphaTrackTwo(Track(track), track));
        }

        [Fact]
        public void ParseFLTrack3_ReadsZipClassSexAndHeight()
        {
            Assert.Equal(0, Magstripe.ParseFLTrack3(Track("%!!32801  D               M509?")));

            Assert.Equal("32801", Magstripe.zipP_DL);
            Assert.Equal("D", Magstripe.ClassP_DL);
            Assert.Equal("M", Magstripe.Sex);
            Assert.Equal("509", Magstripe.HeightP_DL);
        }

        [Fact]
        public void ParseMNTrack3Long_ReadsNineDigitZipAndBody()
        {
            Assert.Equal(0, Magstripe.ParseMNTrack3Long(Track("%!!!553011234C A 1 51180 BRN?")));

            Assert.Equal("553011234", Magstripe.zipP_DL);
            Assert.Equal("C", Magstripe.ClassP_DL);
            Assert.Equal("A", Magstripe.RestrictionsP_DL);
            // The 1 in the track is read as M; ParseCOTrack3Short reads 2 as F.
            Assert.Equal("M", Magstripe.Sex);
            Assert.Equal("51", Magstripe.HeightP_DL);
            Assert.Equal("180", Magstripe.WeightP_DL);
            Assert.Equal("BRN", Magstripe.EyeColor);
        }

        [Fact]
        public void ParseMNTrack3Short_ReadsFiveDigitZipAndBody()
        {
            Assert.Equal(0, Magstripe.ParseMNTrack3Short(Track("%!!!55301C A F 51180 BLU?")));

            Assert.Equal("55301", Magstripe.zipP_DL);
            Assert.Equal("C", Magstripe.ClassP_DL);
            Assert.Equal("A", Magstripe.RestrictionsP_DL);
            Assert.Equal("F", Magstripe.Sex);
            Assert.Equal("51", Magstripe.HeightP_DL);
            Assert.Equal("180", Magstripe.WeightP_DL);
            Assert.Equal("BLU", Magstripe.EyeColor);
        }

        [Theory]
        [InlineData("%!!80202 C A M511180BRNBLU  ?", "A")]
        [InlineData("%!!80202 C ABCD M511180BRNBLU  ?", "ABCD")]
        public void ParseCOTrack3Long_PicksOffsetsByTrackLength(string track, string restrictions)
        {
            // The long layout picks its offsets from the length of Magstripe.track3, not from the
            // byte array, so both are set; the four-letter restriction moves later fields three
            // places.
            Magstripe.track3 = track;

            Assert.Equal(0, Magstripe.ParseCOTrack3Long(Track(track)));

            Assert.Equal("80202", Magstripe.zipP_DL);
            Assert.Equal("C", Magstripe.ClassP_DL);
            Assert.Equal(restrictions, Magstripe.RestrictionsP_DL);
            Assert.Equal("M", Magstripe.Sex);
            Assert.Equal("511", Magstripe.HeightP_DL);
            Assert.Equal("180", Magstripe.WeightP_DL);
            Assert.Equal("BRN", Magstripe.HairP_DL);
            Assert.Equal("BLU", Magstripe.EyeColor);
        }

        [Fact]
        public void ParseCOTrack3Short_ReadsZipAndBody()
        {
            Assert.Equal(0, Magstripe.ParseCOTrack3Short(Track("%!!80202 2511180BRNBLU   ?")));

            Assert.Equal("80202", Magstripe.zipP_DL);
            Assert.Equal("F", Magstripe.Sex);
            Assert.Equal("511", Magstripe.HeightP_DL);
            Assert.Equal("180", Magstripe.WeightP_DL);
            Assert.Equal("BRN", Magstripe.HairP_DL);
            Assert.Equal("BLU", Magstripe.EyeColor);
        }

        [Fact]
        public void TrackThreeLayouts_UnprintableZipOrUnknownSex_Return1()
        {
            byte[] blank = Track(new string(' ', 32));
            // ParseCOTrack3Long reads the length of track3, so it is set to match the blank bytes.
            Magstripe.track3 = new string(' ', 32);

            Assert.Equal(1, Magstripe.ParseFLTrack3(blank));
            Assert.Equal(1, Magstripe.ParseMNTrack3Long(blank));
            Assert.Equal(1, Magstripe.ParseMNTrack3Short(blank));
            Assert.Equal(1, Magstripe.ParseCOTrack3Long(blank));
            Assert.Equal(1, Magstripe.ParseCOTrack3Short(blank));
            Assert.Equal(1, Magstripe.ParseFLTrack3(Track("%!!32801  D               X509?")));
            // Zip is stored before sex is checked, so it survives the failed call while Sex is
            // left empty.
            Assert.Equal("32801", Magstripe.zipP_DL);
            Assert.Equal("", Magstripe.Sex);
        }
    }
}
