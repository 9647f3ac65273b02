using System;


namespace MagBuffer
{
	public class Divider
	{
		
     	public static byte[] Track1;
     	public static byte[] Track2;
     	public static byte[] Track3;
     
     	static Divider()
     	{
     		Track1 = new byte[105];
     		Track2 = new byte[105];
     		Track3 = new byte[105];
     	}
     	
     	/// <summary>
     	/// Byte Dizisini String Dizisine çeviriyor.
     	///  Eğer eleman'ın değeri 0x00 olan değişkenlerin yerine 0x20 veriyoruz.
     	/// </summary>
     	static String bytedizistring(byte[] o)
     	{
     		String sonuc = "";
     		
     		for(int i = 0; i < o.Length ; i++ )
     		{
     			// Zero bytes are also rewritten in the caller's array, so tracks copied from
     			// MagData hold 0x20 where input held 0x00.
     			if(o[i] == 0x00)
     				o[i]= 0x20;
     			
     			sonuc += ((char)o[i]).ToString();
     		}
     		
     		
     		return sonuc;
     	}
     	
		public static int Divide3(byte[] MagData)
		{
     		
     		
			Array.Clear (Divider.Track1,0,Divider.Track1.Length);
			Array.Clear (Divider.Track2,0,Divider.Track2.Length);
			Array.Clear (Divider.Track3,0,Divider.Track3.Length);
			// If a later copy throws, tracks copied before it keep their data.
			try
			{
			
     		string p = bytedizistring( MagData );
			
			int c1 = p.IndexOf ("%");
			
			int c21 = p.IndexOf (";");

			int c22 = p.IndexOf ("?", c21+1);

			int c3 = p.IndexOf ("?", c22 + 1);
    	
			int l1 = c21 - c1;
			int l21 = c22 - c21;
			int l3 = c3 - c22;
			Array.Copy (MagData,c1,Track1,0,l1);
			Array.Copy (MagData,c21,Track2,0,l21+1);
			// A card without track 3 has no '?' after track 2's, and Track3 stays empty.
			if (c3 != -1)
				Array.Copy (MagData,c22+1,Track3,0,l3);

			
			return 0;
			}
			catch
			{
				// Reached on null input, a missing track-1 or track-2 sentinel, or a track over 105 bytes.
				return -1;
			}
		}
		
      	
	}
}
