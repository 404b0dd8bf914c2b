/*
 * Reader of the wire format written by general_byte_array_operator (little-endian); Packet uses
 * it for the five 16-bit header fields.
 */
namespace App.Codecs
{
	public class byte_array_general_operator
	{
		byte[] m_buffer;
		int m_position;

		public byte_array_general_operator(byte[] buffer)
		{
			m_buffer = buffer;
		}

		public void seek(int offset)
		{
			m_position = offset;
		}

		public short get_short()
		{
			short value = (short)(m_buffer[m_position] | (m_buffer[m_position + 1] << 8));
			m_position += 2;
			return value;
		}
	}
}
