using System;
using System.IO;
using PDFDLL;
using SytaRo;
using TALRIRIO;

namespace Example
{
    // Drives the three parts as a caller does:
    //   swipe FILE          - a magnetic reader's raw bytes through Magstripe.ParseDL
    //   pdf417 SETTINGS SCAN - DravaRixInfo lays the settings' serial and licence string before
    //                          the scan, and Barcode.Parse417 reads the unlocked buffer
    public class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 2 && args[0] == "swipe")
            {
                int result = Magstripe.ParseDL(File.ReadAllBytes(args[1]));
                Console.WriteLine("ParseDL: " + result);
                Console.WriteLine("ScannerSN: " + Magstripe.ScannerSN);
                Console.WriteLine("Licence: " + Magstripe.LicenseNumber + " " + Magstripe.stateP_DL);
                Console.WriteLine("Name: " + Magstripe.firstnameP_DL + " " + Magstripe.midnameP_DL + " " + Magstripe.lastnameP_DL);
                Console.WriteLine("Address: " + Magstripe.addrP_DL + ", " + Magstripe.cityP_DL + " " + Magstripe.zipP_DL);
                Console.WriteLine("Born: " + Magstripe.dobyearP_DL + Magstripe.BirthMonthDay + ", expires: " + Magstripe.expP_DL);
                Console.WriteLine("Card: " + Magstripe.CardNumber + " " + Magstripe.CardExpiryYear + "/" + Magstripe.EXPMM_CC + " " + Magstripe.firstname_CC + " " + Magstripe.lastname_CC);
                return 0;
            }
            if (args.Length == 3 && args[0] == "pdf417")
            {
                // Padded to 1500 bytes so the copies after each marker stay in range, and so the
                // same array, kept by Initialize, has room for the scan behind its 26-byte prefix;
                // a settings file over 1500 bytes makes Array.Copy throw.
                byte[] settings = new byte[1500];
                byte[] text = File.ReadAllBytes(args[1]);
                Array.Copy(text, settings, text.Length);
                DravaRixInfo.Initialize(settings);
                // unlocked is the settings array itself, now holding serial, licence and scan; a
                // scan over 1474 bytes throws.
                DravaRixInfo.UnlockPDF(File.ReadAllBytes(args[2]), out byte[] unlocked);
                // The parse result is only printed; this branch returns 0 whatever it is.
                int result = Barcode.Parse417(unlocked);
                Console.WriteLine("Parse417: " + result);
                Console.WriteLine("ScannerSN: " + Barcode.ScannerSN);
                Console.WriteLine("Licence: " + Barcode.Dl_DL + " " + Barcode.State_DL);
                Console.WriteLine("Name: " + Barcode.First_DL + " " + Barcode.Mid_DL + " " + Barcode.Last_DL);
                Console.WriteLine("Address: " + Barcode.Addr_DL + ", " + Barcode.City_DL + " " + Barcode.Zip_DL);
                Console.WriteLine("Born: " + Barcode.DobYear_DL + Barcode.DobMMDD_DL + ", expires: " + Barcode.Exp_DL);
                return 0;
            }
            Console.Error.WriteLine("usage: swipe FILE | pdf417 SETTINGS SCAN");
            return 2;
        }
    }
}
