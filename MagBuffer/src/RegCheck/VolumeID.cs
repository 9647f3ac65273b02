using System;
using System.Text;

namespace RegCheck
{
	public class VolumeID
	{
		/// <summary>
		/// Returns 1 when the serial matches the code, else 0: the second hex field, XORed with the
		/// salt and then with each counted serial byte XORed with the first field, must end as
		/// 0xFFFFFFFF.
		/// </summary>
		public static int CHKREG(string StrRegCode, string StrSerNum)
		{
			long expected = 0xFFFFFFFFL;
			long salt = 610844144L;
			long checksum = 0L;
			long value;
			byte[] bytes = new byte[128];
			uint key = 0u;
			bytes = StrToByteArray(StrRegCode);
			// Short codes are padded with zero bytes, which ParseHexDigit reads as 0, so reading
			// up to index 16 never throws.
			if (bytes.Length < 17)
			{
				Array.Resize(ref bytes, 17);
			}
			// Characters 1 to 8 form the key, most significant digit first; character 0 is never
			// read.
			key = ParseHexDigit(bytes[8]);
			key += ParseHexDigit(bytes[7]) * 16u;
			key += ParseHexDigit(bytes[6]) * 256u;
			key += ParseHexDigit(bytes[5]) * 4096u;
			key += ParseHexDigit(bytes[4]) * 65536u;
			key += ParseHexDigit(bytes[3]) * 1048576u;
			key += ParseHexDigit(bytes[2]) * 16777216u;
			key += ParseHexDigit(bytes[1]) * 268435456u;
			checksum = ParseHexDigit(bytes[16]);
			checksum += ParseHexDigit(bytes[15]) * 16u;
			checksum += ParseHexDigit(bytes[14]) * 256u;
			checksum += ParseHexDigit(bytes[13]) * 4096u;
			checksum += ParseHexDigit(bytes[12]) * 65536u;
			checksum += ParseHexDigit(bytes[11]) * 1048576u;
			checksum += ParseHexDigit(bytes[10]) * 16777216u;
			checksum += ParseHexDigit(bytes[9]) * 268435456u;
			checksum ^= salt;
			bytes = StrToByteArray(StrSerNum);
			if (bytes.Length < 33)
			{
				Array.Resize(ref bytes, 33);
			}
			for (int i = 0; i < 33; i++)
			{
				// An underscore becomes a space (32), which is below 48, so underscores never
				// change the checksum.
				if (bytes[i] == 95)
				{
					bytes[i] = 32;
				}
				if (bytes[i] == 13 || bytes[i] == 10)
				{
					break;
				}
				if (bytes[i] >= 48 && bytes[i] <= 122)
				{
					value = bytes[i];
					value ^= key;
					checksum ^= value;
				}
			}
			if (checksum == expected)
			{
				return 1;
			}
			return 0;
		}

		public static byte[] StrToByteArray(string str)
		{
			return new ASCIIEncoding().GetBytes(str);
		}

		/// <summary>
		/// Example: 'C' (67) + 9 = 76, and 76 &amp; 15 = 12; '7' (55) &amp; 15 = 7. Bytes outside
		/// 48..71 or within 58..64, lowercase included, give 0.
		/// </summary>
		public static uint ParseHexDigit(byte data)
		{
			if (data < 48 || data > 71)
			{
				return 0u;
			}
			if (data < 65 && data > 57)
			{
				return 0u;
			}
			if (data > 57)
			{
				data = (byte)(data + 9);
			}
			data = (byte)(data & 0xFu);
			return data;
		}
	}
}
