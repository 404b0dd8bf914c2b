/*
 * Packet payload reader used by PacketDispatcher: BeginDecode(offset) skips the header, then the
 * fields are read in order. Positions come as signed 16-bit values and are handed on as float,
 * which is how the handlers unbox them. Strings: u16 byte count, then UTF-8.
 */
using System.Text;

namespace App.Codecs
{
	public class SpaceDecoder : ItemFieldReader
	{
		public SpaceDecoder(byte[] buffer) : base(buffer)
		{
		}

		public void BeginDecode(int offset)
		{
			m_position = offset;
		}

		public byte GetByte()
		{
			return ReadByte();
		}

		public float GetShort()
		{
			return (short)ReadUInt16();
		}

		public int GetUShortValue()
		{
			return ReadUInt16();
		}

		public int GetInt()
		{
			return (int)ReadUInt32();
		}

		public string GetString()
		{
			int count = ReadUInt16();
			string value = Encoding.UTF8.GetString(m_buffer, m_position, count);
			m_position += count;
			return value;
		}
	}
}
