/*
 * Packet payload reader used by PacketDispatcher: BeginDecode(offset) skips the header, then the
 * fields are read in order. Positions come as signed 16-bit values and are handed on as float,
 * which is how the handlers unbox them. Strings: u16 byte count, then UTF-8.
 */
using System.Text;

namespace App.Codecs
{
	public class SpaceDecoder : L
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
			return A();
		}

		public float GetShort()
		{
			return (short)a();
		}

		public int GetUShortValue()
		{
			return a();
		}

		public int GetInt()
		{
			return (int)B();
		}

		public string GetString()
		{
			int count = a();
			string value = Encoding.UTF8.GetString(m_buffer, m_position, count);
			m_position += count;
			return value;
		}
	}
}
