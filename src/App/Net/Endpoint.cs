/*
 * Packs two 16-bit numbers into one uint, the first in the high half and the second in the low
 * half, and records in Group how the value was produced. TryParse reads "a:b" text and packs it
 * through Set, while TryParseRaw reads "group:value" text and stores both fields as parsed. Parse
 * and ParseRaw wrap these and drop the success flag.
 */
using System;
using App.Display;
using StringResources;

namespace App.Net
{
	public class Endpoint
	{
		public Priority2 Group;
		public uint Packed;
		
		public Endpoint()
		{
			
		}
		
		//<number_mask_get_set>
		public ushort GetHigh()
		{
			return (ushort)(Packed >> 16);
		}
		
		public ushort GetLow()
		{
			return (ushort)(Packed & 0xFFFF);
		}
		
		public void Set(ushort areaID, ushort sceneID)
		{
			Group = Priority2.Custom;
			// Example: Set(3, 5) gives Packed 0x00030005 (196613), so GetHigh returns 3 and GetLow
			// returns 5.
			Packed = (((uint)areaID << 16) | (uint)(sceneID & 0xFFFF));
		}
		
		public bool TryParse(string strMask)
		{
			if (string.IsNullOrEmpty(strMask))
			{
				// Null or empty input counts as success and leaves both fields as they were.
				return true;
			}
			string[] maskStrArray = strMask.Split(new char[]{':'});
			if (maskStrArray.Length != 2)
			{
				Log.LogInfo(Rate.MINIMUM, StringTable.Pv() + strMask);
				return false;
			}
			
			Set((ushort)GameTime.ParseNumber(maskStrArray[0]), (ushort)GameTime.ParseNumber(maskStrArray[1]));
			return true;
		}
		//</number_mask_get_set>
		
		//<string_mask_get_set>
		public static Endpoint Parse(string strMask)
		{
			Endpoint tmp = new Endpoint();
			// The result is ignored, so bad text yields an Endpoint whose fields keep their
			// default values.
			tmp.TryParse(strMask);
			return tmp;
		}
		
		public bool TryParseRaw(string strMask)
		{
			if (string.IsNullOrEmpty(strMask))
			{
				return true;
			}
			string[] maskStrArray = strMask.Split(new char[]{':'});
			if (maskStrArray.Length != 2)
			{
				Log.LogInfo(Rate.MINIMUM, StringTable.PW() + strMask);
				return false;
			}
			
			// The byte cast keeps only the low 8 bits of the parsed number.
			Group = (Priority2)(byte)GameTime.ParseNumber(maskStrArray[0]);
			Packed = (uint)GameTime.ParseNumber(maskStrArray[1]);
			return true;
		}
		
		public static Endpoint ParseRaw(string strMask)
		{
			Endpoint tmp = new Endpoint();
			tmp.TryParseRaw(strMask);
			return tmp;
		}
		//</string_mask_get_set>

		public Priority2 avj
		{
			get { return Group; }
		}

		public uint avk
		{
			get { return Packed; }
		}

		public uint m_cost
		{
			get { return Packed; }
		}

		public int num
		{
			get { return (int)Packed; }
		}
	}
}
