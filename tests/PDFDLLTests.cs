using System.Text;
using PDFDLL;
using Xunit;

namespace Tests
{
    public class PDFDLLTests
    {
        [Fact]
        public void Parse417_UnregisteredScanner_Returns99AndKeepsSerial()
        {
            byte[] buffer = Encoding.ASCII.GetBytes("SN000000010123456789ABCDEF0000@\n\u001e\rANSI 636000DAQ123456789\n");

            Assert.Equal(99, Barcode.Parse417(buffer));
            Assert.Equal("SN00000001", Barcode.ScannerSN);
        }

        [Fact]
        public void Parse417_BufferUnder30Bytes_Returns2048WithFieldsEmpty()
        {
            Barcode.Dl_DL = "OLD";
            Barcode.Last_DL = "OLD";

            Assert.Equal(2048, Barcode.Parse417(new byte[29]));
            Assert.Equal("", Barcode.Dl_DL);
            Assert.Equal("", Barcode.Last_DL);
            Assert.Equal("", Barcode.PDF_String);
        }
    }
}
