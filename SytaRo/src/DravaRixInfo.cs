using System;
using System.Text;

namespace SytaRo
{
	/// <summary>
	/// Static fields hold state between calls, so a marker missing from a later settings buffer
	/// leaves the earlier serial or licence in place.
	/// </summary>
	public class DravaRixInfo
	{
		private static string LicBarcode = string.Empty;
		private static string LicString = string.Empty;
		private static byte[] lb = new byte[10];
		private static byte[] ls = new byte[16];
		private static byte[] As = new byte[10 + 16];
		private static byte[] Cs = new byte[1500];
		public static string ScanSN;

		private static string ToStr(byte[] b)
		{
			string s = "";
			for (int i = 0; i < b.Length; i++)
			{
				if (b[i] == 0)
				{
					break;
				}

				s += Convert.ToChar(b[i]);
			}

			return s;
		}

		private static byte[] ToByte(string s)
		{
			var encoding = new ASCIIEncoding();
			return encoding.GetBytes(s);
		}

		public static bool Initialize(byte[] MyBytes)
		{
			bool working = false;

			string s = ToStr(MyBytes);

			int tmp;
			tmp = s.IndexOf("ScanSN");
			if (tmp >= 0)
			{
				// Seven skips the six-letter marker and one separator; MyBytes must hold 17 bytes
				// from the marker or Array.Copy throws.
				Array.Copy(MyBytes, tmp + 7, lb, 0, 10);
				ScanSN = ToStr(lb);
				LicBarcode = ToStr(lb);
			}

			tmp = s.IndexOf("LicString");
			if (tmp >= 0)
			{
				Array.Copy(MyBytes, tmp + 10, ls, 0, 16);
				LicString = ToStr(ls);
			}

			if (string.IsNullOrEmpty(LicString) == false)
			{
				working = true;
				// The caller's array is kept, not copied, so UnlockPDF writes into it.
				Cs = MyBytes;
			}
			else
			{
				working = false;
			}

			return working;
		}

		public static void UnlockPDF(byte[] Scan, out byte[] unlocked)
		{
			if (ls.Length == 0)
			{
				Cs[0] = 0;
				unlocked = Cs;
				return;
			}

			Array.Copy(lb, As, lb.Length);
			Array.Copy(ls, 0, As, lb.Length, ls.Length);
			Array.Copy(As, Cs, As.Length);
			// Cs gets 10 serial bytes, 16 licence bytes, then the scan at 26; a 1500-byte Cs takes
			// scans up to 1474 bytes.
			Array.Copy(Scan, 0, Cs, As.Length, Scan.Length);

			unlocked = Cs;
		}
	}
}
