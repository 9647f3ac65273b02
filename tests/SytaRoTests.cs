using System.Text;
using SytaRo;
using Xunit;

namespace Tests
{
    public class SytaRoTests
    {
        private static byte[] Settings(string text)
        {
            byte[] settings = new byte[1500];
            Encoding.ASCII.GetBytes(text).CopyTo(settings, 0);
            return settings;
        }

        [Fact]
        public void Initialize_ReadsScanSNAndNeedsLicString()
        {
            Assert.False(DravaRixInfo.Initialize(Settings("ScanSN=SN00000002\nLicString=")));
            Assert.Equal("SN00000002", DravaRixInfo.ScanSN);
        }

        [Fact]
        public void UnlockPDF_LaysSerialAndLicStringBeforeScan()
        {
            Assert.True(DravaRixInfo.Initialize(Settings("ScanSN=SN00000001\nLicString=ABCDEF0112345678\n")));

            DravaRixInfo.UnlockPDF(Encoding.ASCII.GetBytes("SCAN"), out byte[] unlocked);

            Assert.Equal("SN00000001ABCDEF0112345678SCAN", Encoding.ASCII.GetString(unlocked, 0, 30));
        }
    }
}
